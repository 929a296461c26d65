using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Struct that represents a table cell.
	/// </summary>
	internal class TableCell: IOfficeXmlSerializable
	{
		#region Public Properties

		/// <summary>
		/// Element name shared by ReadXml and WriteXml.
		/// </summary>
		internal const string xmlName = "tc";

		OfficeArtExtensionList extLst;
		bool hMerge;
		TableCellProperties tcPr;
		TextBody txBody;
		bool vMerge;
		/// <summary>
		/// Both spans start at 1 so that a new cell covers exactly one grid column and one row; 1
		/// is also the value the writer omits.
		/// </summary>
		int gridSpan = 1;
		int rowSpan = 1;

		/// <summary>
		/// Gets or sets the extension list.
		/// </summary>
		public OfficeArtExtensionList ExtensionList
		{
			get { return extLst; }
			set { extLst = value; }
		}

		/// <summary>
		/// Gets or sets a value that represents how many rows the merged cell spans vertically. 
		/// The merged cell is defined starting at the actual table cell, and extending downward 
		/// for the number of cells specified. The default value is 1 and must be greater than or equal to 1. 
		/// </summary>
		public int RowSpan
		{
			get { return rowSpan; }
			set { rowSpan = value; }
		}

		/// <summary>
		/// Gets or sets a value that rpresents how many tables the merged cell spans horizontally. 
		/// The merged cell is defined starting at the actual table cell, and extending to the right for the number of cells specified. 
		/// The default value is 1. This value must be greater than or equal to 1. 
		/// </summary>
		public int GridSpan
		{
			get { return gridSpan; }
			set { gridSpan = value; }
		}

		/// <summary>
		/// Gets or sets a value that determines whether this cell is merged with the cell to 
		/// the left of it, specified by the grid span element. 
		/// </summary>
		public bool HMerge
		{
			get { return hMerge; }
			set { hMerge = value; }
		}

		/// <summary>
		/// Gets or sets a value that determines whether this cell is vertically merged with the cell above it. 
		/// </summary>
		public bool VMerge
		{
			get { return vMerge; }
			set { vMerge = value; }
		}

		/// <summary>
		/// Gets or sets the TextBody.
		/// </summary>
		public TextBody TextBody
		{
			get { return txBody; }
			set { txBody = value; }
		}

		/// <summary>
		/// Gets or sets the TableCellProperties
		/// </summary>
		public TableCellProperties TableCellProperties
		{
			get { return tcPr; }
			set { tcPr = value; }
		}

		#endregion

		#region Read Xml

		public void ReadXml( ReadContext context )
		{
			using( ReadContext reader = context.Read(xmlName))
			{
				// Missing span attributes fall back to 1 and missing merge flags to false. The
				// same defaults are passed to the writer, so an unchanged cell writes no
				// attributes.
				this.RowSpan = reader.GetOptionalInteger("rowSpan", 1);
				this.GridSpan = reader.GetOptionalInteger("gridSpan", 1);
                this.HMerge = reader.GetOptionalBoolean("hMerge", false);
                this.VMerge = reader.GetOptionalBoolean("vMerge", false);

				// The text body is read under the explicit name "txBody". The children are read in
				// the order txBody, tcPr, extLst, which WriteXml repeats.
				this.TextBody = reader.ReadOptionalElementAs<TextBody>("txBody");
				this.TableCellProperties = reader.ReadOptionalElement<TableCellProperties>("tcPr");
				this.ExtensionList = reader.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}
		#endregion

		#region Write Xml

		public void WriteXml( WriteContext context )
		{
			using( WriteContext writer = context.Write(xmlName))
			{
				writer.SetOptionalInteger("rowSpan", this.RowSpan, 1);
				writer.SetOptionalInteger("gridSpan", this.GridSpan, 1);
				writer.SetOptionalBoolean("hMerge", this.HMerge, false);
				writer.SetOptionalBoolean("vMerge", this.VMerge, false);

				// Any child that is null is skipped, so a cell with no content writes only the
				// bare "tc" element.
				writer.WriteOptionalElementAs(this.TextBody, "txBody");
				writer.WriteOptionalElement(this.TableCellProperties);
				writer.WriteOptionalElement(this.ExtensionList);
			}
		}

		#endregion
	}
}
