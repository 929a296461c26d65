using System.Collections.ObjectModel;
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Spreadsheet.Drawing
{
	/// <summary>
	/// The drawing part of a sheet: the anchors that place pictures, charts and shapes on it.
	/// Anchor kinds other than one-cell anchors are skipped when read.
	/// </summary>
	public class Drawing : IOfficeXmlSerializable
	{
		private readonly Worksheet _worksheet;
		private readonly ObservableCollection<Anchor> _anchors = new ObservableCollection<Anchor>();

		/// <summary>
		/// A chartsheet's drawing has no worksheet.
		/// </summary>
		public Drawing(Worksheet worksheet)
		{
			_worksheet = worksheet;
		}

		public ObservableCollection<Anchor> Anchors
		{
			get { return _anchors; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read(SpreadsheetConstants.SpreadsheetDrawingNamespace + "wsDr"))
			{
				while (c.ReaderLocalName != null)
				{
					if (c.ReaderLocalName == "oneCellAnchor")
						_anchors.Add(c.ReadElement(() => new OneCellAnchor(_worksheet)));
					else
						c.WarnIf(c.ReaderLocalName);
				}
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write(SpreadsheetConstants.SpreadsheetDrawingNamespace + "wsDr"))
			{
				c.DeclareNamespace(SpreadsheetConstants.SpreadsheetDrawingNamespace);
				c.DeclareNamespace(DrawingConstants.DrawingNamespace);
				foreach (Anchor anchor in _anchors)
					c.WriteElement(anchor);
			}
		}
	}
}
