using System;
using Office.Core.Serialization;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A name given to a formula, usually a range such as Sheet1!$A$1:$B$4. A name local to a
	/// sheet is only known on that sheet.
	/// </summary>
	public class DefinedName : IOfficeXmlSerializable
	{
		private readonly Workbook _workbook;
		private string _formula;
		private Expression _expression;

		internal DefinedName(Workbook workbook)
		{
			_workbook = workbook;
		}

		public string Name { get; set; }

		/// <summary>
		/// The formula text, without a leading "=".
		/// </summary>
		public string Formula
		{
			get
			{
				if (_formula == null && _expression != null)
					return _expression.GetText(new TextContext(new InvalidEvaluationContext()));
				return _formula;
			}
			set
			{
				_formula = value;
				_expression = null;
			}
		}

		/// <summary>
		/// The name's formula as an expression; setting it replaces the text.
		/// </summary>
		internal Expression Expression
		{
			get { return _expression; }
			set
			{
				_expression = value;
				_formula = null;
			}
		}

		/// <summary>
		/// The sheet the name is local to; null for a name of the whole workbook.
		/// </summary>
		public Worksheet LocalSheet { get; set; }

		public string Comment { get; set; }

		public bool Hidden { get; set; }

		/// <summary>
		/// The range the formula stands for, or null when it is no range.
		/// </summary>
		private Range getRange()
		{
			if (string.IsNullOrEmpty(Formula))
				return null;
			try
			{
				return _workbook.GetRange(Formula);
			}
			catch (NotImplementedException)
			{
				return null;
			}
		}

		/// <summary>
		/// The name stands for exactly the given range.
		/// </summary>
		internal bool Matches(Range range)
		{
			Range own = getRange();
			return own != null && own.Worksheet == range.Worksheet && own.Address.Equals(range.Address);
		}

		/// <summary>
		/// The name stands for exactly the given cell.
		/// </summary>
		internal bool Matches(Cell cell)
		{
			return Matches(new SingleCellRange(cell));
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("definedName"))
			{
				Name = c.GetString("name");
				Comment = c.GetOptionalString("comment");
				Hidden = c.GetOptionalBoolean("hidden", false);
				int? sheet = c.GetOptionalInteger("localSheetId");
				LocalSheet = sheet == null ? null : _workbook.Sheets[sheet.Value] as Worksheet;
				Formula = c.ReadString();
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("definedName"))
			{
				c.SetString("name", Name);
				c.SetOptionalString("comment", Comment);
				c.SetOptionalBoolean("hidden", Hidden, false);
				if (LocalSheet != null)
					c.SetInteger("localSheetId", _workbook.Sheets.IndexOf(LocalSheet));
				c.WriteString(Formula);
			}
		}
	}
}
