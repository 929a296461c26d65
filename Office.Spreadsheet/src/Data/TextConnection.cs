using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet.Data
{
	/// <summary>
	/// A text file import, whose settings come from the textPr child of a connection element.
	/// The field initialisers are the read defaults, which are not written.
	/// </summary>
	public class TextConnection : DataConnection
	{
		private bool _prompt = true;
		private TextFileType _fileType = TextFileType.Windows;
		private int _codePage = 1252;
		private int _firstRow = 1;
		private string _sourceFile = "";
		private bool _delimited = true;
		private string _decimal = ".";
		private string _thousands = ",";
		private bool _tab = true;
		private bool _space;
		private bool _comma;
		private bool _semicolon;
		private bool _consecutive;
		private TextQualifier _qualifier = TextQualifier.DoubleQuote;
		private string _delimiter;
		private readonly List<TextConnectionField> _fields = new List<TextConnectionField>();

		internal override void ReadProperties(ReadContext context)
		{
			using (ReadContext c = context.Read("textPr"))
			{
				Prompt = c.GetOptionalBoolean("prompt", true);
				FileType = c.GetOptionalEnum<TextFileType>("fileType", TextFileType.Windows);
				CodePage = c.GetOptionalUIntegerAsInteger("codePage", 1252);
				FirstRow = c.GetOptionalUIntegerAsInteger("firstRow", 1);
				SourceFile = c.GetOptionalString("sourceFile", "");
				Delimited = c.GetOptionalBoolean("delimited", true);
				DecimalSeparator = c.GetOptionalString("decimal", ".");
				ThousandsSeparator = c.GetOptionalString("thousands", ",");
				Tab = c.GetOptionalBoolean("tab", true);
				Space = c.GetOptionalBoolean("space", false);
				Comma = c.GetOptionalBoolean("comma", false);
				Semicolon = c.GetOptionalBoolean("semicolon", false);
				Consecutive = c.GetOptionalBoolean("consecutive", false);
				Qualifier = c.GetOptionalEnum<TextQualifier>("qualifier", TextQualifier.DoubleQuote);
				Delimiter = c.GetOptionalString("delimiter");
				_fields.Clear();
				_fields.AddRange(c.ReadOptionalListElement<TextConnectionField>("textFields", "textField"));
			}
		}

		internal override void WriteProperties(WriteContext context)
		{
			using (WriteContext c = context.Write("textPr"))
			{
				c.SetOptionalBoolean("prompt", Prompt, true);
				c.SetOptionalEnum<TextFileType>("fileType", FileType, TextFileType.Windows);
				c.SetOptionalUIntegerAsInteger("codePage", CodePage, 1252);
				c.SetOptionalUIntegerAsInteger("firstRow", FirstRow, 1);
				c.SetOptionalString("sourceFile", SourceFile, "");
				c.SetOptionalBoolean("delimited", Delimited, true);
				c.SetOptionalString("decimal", DecimalSeparator, ".");
				c.SetOptionalString("thousands", ThousandsSeparator, ",");
				c.SetOptionalBoolean("tab", Tab, true);
				c.SetOptionalBoolean("space", Space, false);
				c.SetOptionalBoolean("comma", Comma, false);
				c.SetOptionalBoolean("semicolon", Semicolon, false);
				c.SetOptionalBoolean("consecutive", Consecutive, false);
				c.SetOptionalEnum<TextQualifier>("qualifier", Qualifier, TextQualifier.DoubleQuote);
				c.SetOptionalString("delimiter", Delimiter);
				c.WriteOptionalElementList(_fields, "textFields");
			}
		}

		/// <summary>
		/// Whether the user is asked for the file on refresh.
		/// </summary>
		public bool Prompt { get { return _prompt; } set { _prompt = value; } }
		public TextFileType FileType { get { return _fileType; } set { _fileType = value; } }
		public int CodePage { get { return _codePage; } set { _codePage = value; } }
		/// <summary>
		/// The first line of the file that is imported, counting from 1.
		/// </summary>
		public int FirstRow { get { return _firstRow; } set { _firstRow = value; } }
		public string SourceFile { get { return _sourceFile; } set { _sourceFile = value; } }
		/// <summary>
		/// True for delimited fields, false for fixed-width fields.
		/// </summary>
		public bool Delimited { get { return _delimited; } set { _delimited = value; } }
		public string DecimalSeparator { get { return _decimal; } set { _decimal = value; } }
		public string ThousandsSeparator { get { return _thousands; } set { _thousands = value; } }
		public bool Tab { get { return _tab; } set { _tab = value; } }
		public bool Space { get { return _space; } set { _space = value; } }
		public bool Comma { get { return _comma; } set { _comma = value; } }
		public bool Semicolon { get { return _semicolon; } set { _semicolon = value; } }
		/// <summary>
		/// Whether consecutive delimiters count as one.
		/// </summary>
		public bool Consecutive { get { return _consecutive; } set { _consecutive = value; } }
		public TextQualifier Qualifier { get { return _qualifier; } set { _qualifier = value; } }
		/// <summary>
		/// A custom delimiter character, or null.
		/// </summary>
		public string Delimiter { get { return _delimiter; } set { _delimiter = value; } }
		public List<TextConnectionField> Fields { get { return _fields; } }

		/// <summary>
		/// Always Text, whatever type attribute was read.
		/// </summary>
		internal override void SetTypeIfNecessary()
		{
			Type = DataConnectionType.Text;
		}

		internal override void Initialize()
		{
			Type = DataConnectionType.Text;
		}
	}
}
