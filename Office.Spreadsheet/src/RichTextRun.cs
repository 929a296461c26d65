using System.ComponentModel;
using System.Windows;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A piece of rich text with one formatting: an r element holding its run properties (rPr)
	/// and its text (t).
	/// </summary>
	public class RichTextRun : IOfficeXmlSerializable, INotifyPropertyChanged
	{
		private string _text;
		private RichTextRunProperties _properties;

		public RichTextRun()
		{
		}

		public RichTextRun(string text)
		{
			_text = text;
		}

		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				NotifyPropertyChanged("Text");
			}
		}

		/// <summary>
		/// The paragraph the run belongs to; the paragraph sets it when the run is added.
		/// </summary>
		public RichTextParagraph Paragraph { get; internal set; }

		internal RichTextRunProperties Properties
		{
			get
			{
				if (_properties == null)
					_properties = new RichTextRunProperties();
				return _properties;
			}
		}

		public bool IsBold
		{
			get { return _properties != null && _properties.Bold; }
			set
			{
				Properties.Bold = value;
				NotifyPropertyChanged("IsBold");
			}
		}

		public bool IsItalic
		{
			get { return _properties != null && _properties.Italic; }
			set
			{
				Properties.Italic = value;
				NotifyPropertyChanged("IsItalic");
			}
		}

		public bool Strike
		{
			get { return _properties != null && _properties.Strike; }
			set
			{
				Properties.Strike = value;
				NotifyPropertyChanged("Strike");
			}
		}

		public UnderlineType Underline
		{
			get { return _properties == null ? UnderlineType.None : _properties.Underline; }
			set
			{
				Properties.Underline = value;
				NotifyPropertyChanged("Underline");
			}
		}

		/// <summary>
		/// A run without formatting of its own takes the font of the cell it is put into.
		/// </summary>
		internal void OnAttach(Cell cell)
		{
			if (_properties != null)
				return;
			Properties.Bold = cell.FontWeight == FontWeights.Bold;
			Properties.Italic = cell.FontStyle == FontStyles.Italic;
			Properties.Underline = cell.FontUnderline;
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("r"))
			{
				_properties = c.ReadOptionalElement<RichTextRunProperties>("rPr");
				_text = c.ReadElementString("t");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("r"))
			{
				c.WriteOptionalElement(_properties);
				using (WriteContext t = c.Write("t"))
					t.WritePreservedString(_text ?? "");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
