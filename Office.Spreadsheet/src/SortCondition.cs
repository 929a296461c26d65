/*
 * Holds one sort key of a SortState and moves it to and from a "sortCondition" XML element. Index,
 * which is not stored in XML, picks the position inside the sorted range that both Compare and
 * Label work from. Clone copies the key but keeps the same parent.
 */
using Office.Core.Serialization;
namespace Office.Spreadsheet
{
    public class SortCondition : IOfficeXmlSerializable
    {
        private bool descending;
        private SortBy sortBy;
        private string customList;
        private int? dxfId;
        private IconSetType iconSet;
        private int? iconId;

        /// <summary>
        /// Only "ref" is read as a required string. Every other attribute is optional, and the
        /// fallbacks used here (false, SortBy.Value, IconSetType.ThreeArrows) match the defaults
        /// passed in WriteXml.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext element = context.Read("sortCondition"))
            {
                this.descending = element.GetOptionalBoolean("descending", false);
                this.sortBy = element.GetOptionalEnum<SortBy>("sortBy", SortBy.Value);
                this.Reference = element.GetString("ref");
                this.customList = element.GetOptionalString("customList");
                this.dxfId = element.GetOptionalInteger("dxfId");
                this.iconSet = element.GetOptionalEnum<IconSetType>("iconSet", IconSetType.ThreeArrows);
                this.iconId = element.GetOptionalInteger("iconId");
            }
        }

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext element = context.Write("sortCondition"))
			{
                // The default arguments here match the fallbacks in ReadXml.
                element.SetOptionalBoolean("descending", this.descending, false);
                element.SetOptionalEnum<SortBy>("sortBy", this.sortBy, SortBy.Value);
                element.SetString("ref", this.Reference);
                element.SetOptionalString("customList", this.customList);
                element.SetOptionalInteger("dxfId", this.dxfId);
                element.SetOptionalEnum<IconSetType>("iconSet", this.iconSet, IconSetType.ThreeArrows);
                element.SetOptionalInteger("iconId", this.iconId);
			}
		}

		/// <summary>
		/// This is a zero-based offset from the top-left cell of the parent range. Callers must set
		/// it, because neither XML method reads or writes it.
		/// </summary>
		public int Index { get; set; }
		public bool Descending { get { return descending; } set { descending = value; } }
		public SortBy SortBy { get { return sortBy; } set { sortBy = value; } }
		public string Reference { get; set; }
		public string CustomList { get { return customList; } set { customList = value; } }
		public int? DxfId { get { return dxfId; } set { dxfId = value; } }
		public IconSetType IconSet { get { return iconSet; } set { iconSet = value; } }
		public int? IconId { get { return iconId; } set { iconId = value; } }
        /// <summary>
        /// The parent's SortByColumn flag decides whether Index counts rows or columns. For
        /// example, with a top-left cell in row 4, SortByColumn true and Index 2, this returns the
        /// Label of row 6.
        /// </summary>
        public string Label
        {
            get
            {
                var cell = parent.Range.TopLeft;
                return this.parent.SortByColumn ?
                    cell.Worksheet.Rows[cell.Row.Index + Index].Label :
                    cell.Worksheet.Columns[cell.Column.Index + Index].Label;
            }
        }
		/// <summary>
		/// Both ranges are compared at the cell at Index. A descending key uses CompareCellsDown,
		/// and any other key uses CompareCellsUp.
		/// </summary>
		internal int Compare(PartialRowOrColumnRange r1, PartialRowOrColumnRange r2)
		{
			return this.Descending
				? CellComparator.CompareCellsDown(r1.Cells[this.Index], r2.Cells[this.Index])
				: CellComparator.CompareCellsUp(r1.Cells[this.Index], r2.Cells[this.Index]);
		}
		/// <summary>
		/// MemberwiseClone copies the parent reference, so the clone belongs to the same SortState.
		/// </summary>
		internal SortCondition Clone()
        {
            var retval = (SortCondition) this.MemberwiseClone();
            return retval;
        }

        private readonly SortState parent;
        public SortCondition(SortState parent)
        {
            this.parent = parent;
        }

        public SortState Parent { get { return parent; } }
    }
}
