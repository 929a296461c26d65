using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A link to another workbook that formulas refer to. The other workbook is not opened: its
	/// sheet names and the values cached for the referenced cells make up ExternalBook.
	/// </summary>
	internal class ExternalLink : IOfficeXmlSerializable
	{
		private const string linkPathRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath";

		private readonly int _index;
		private string _target;
		private readonly List<string> _sheetNames = new List<string>();
		private readonly List<KeyValuePair<int, List<ExternalRow>>> _sheetData = new List<KeyValuePair<int, List<ExternalRow>>>();

		public ExternalLink(int index)
		{
			_index = index;
		}

		/// <summary>
		/// The zero-based place of the link in the workbook's list.
		/// </summary>
		public int Index
		{
			get { return _index; }
		}

		/// <summary>
		/// The linked workbook as far as the cache knows it.
		/// </summary>
		public Workbook ExternalBook { get; private set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			Workbook workbook = context.GetData<Workbook>();
			using (ReadContext c = context.Read("externalLink"))
			{
				if (c.ReaderLocalName != "externalBook")
				{
					c.WarnIf("ddeLink", "oleLink", "extLst");
					return;
				}
				using (ReadContext book = c.Read("externalBook"))
				{
					string id = book.GetString(OfficeConstants.RelationshipNamespace + "id");
					_target = book.Part.GetRelationship(id).TargetUri.OriginalString;
					if (book.ReaderLocalName == "sheetNames")
					{
						using (ReadContext names = book.Read("sheetNames"))
						{
							while (names.ReaderLocalName == "sheetName")
							{
								using (ReadContext name = names.Read("sheetName"))
									_sheetNames.Add(name.GetString("val"));
							}
						}
					}
					book.WarnIf("definedNames");
					if (book.ReaderLocalName == "sheetDataSet")
					{
						using (ReadContext dataSet = book.Read("sheetDataSet"))
						{
							while (dataSet.ReaderLocalName == "sheetData")
							{
								using (ReadContext data = dataSet.Read("sheetData"))
								{
									int sheetId = data.GetInteger("sheetId");
									List<ExternalRow> rows = new List<ExternalRow>();
									while (data.ReaderLocalName == "row")
										rows.Add(data.ReadElement<ExternalRow>());
									_sheetData.Add(new KeyValuePair<int, List<ExternalRow>>(sheetId, rows));
								}
							}
						}
					}
				}
				c.WarnIf("extLst");
			}
			ExternalBook = createBook(workbook);
		}

		/// <summary>
		/// A workbook with the linked sheets, holding the cached values at their cells.
		/// </summary>
		private Workbook createBook(Workbook workbook)
		{
			SpreadsheetDocument document = SpreadsheetDocument.OpenEmpty(_target, workbook.Document.Context);
			Workbook book = Workbook.CreateEmpty(document);
			book.UndoEnabled = false;
			document.Workbook = book;
			foreach (string name in _sheetNames)
				book.Sheets.Add(new Worksheet(book, name));
			foreach (KeyValuePair<int, List<ExternalRow>> data in _sheetData)
			{
				if (data.Key < 0 || data.Key >= book.Sheets.Count)
					continue;
				Worksheet worksheet = (Worksheet)book.Sheets[data.Key];
				foreach (ExternalRow row in data.Value)
				{
					foreach (ExternalCell cell in row.Cells)
					{
						CellAddress address;
						if (cell.Ref != null && CellNamingConventions.A1NamingConvention.TryParse(cell.Ref, out address))
							worksheet[address].SetValue(cell.Value);
					}
				}
			}
			document.SetNotDirty();
			return book;
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("externalLink"))
			{
				c.DeclareNamespace("r", OfficeConstants.RelationshipNamespace.NamespaceUri);
				using (WriteContext book = c.Write("externalBook"))
				{
					book.SetString(OfficeConstants.RelationshipNamespace + "id", book.CreateExternalRelationship(_target, linkPathRelationship).Id);
					using (WriteContext names = book.Write("sheetNames"))
					{
						foreach (string name in _sheetNames)
							names.WriteElementStringAttribute("sheetName", "val", name);
					}
					using (WriteContext dataSet = book.Write("sheetDataSet"))
					{
						foreach (KeyValuePair<int, List<ExternalRow>> data in _sheetData)
						{
							using (WriteContext sheetData = dataSet.Write("sheetData"))
							{
								sheetData.SetInteger("sheetId", data.Key);
								foreach (ExternalRow row in data.Value)
									sheetData.WriteElement(row);
							}
						}
					}
				}
			}
		}
	}
}
