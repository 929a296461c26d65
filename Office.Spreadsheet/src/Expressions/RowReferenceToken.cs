/*
 * Token for a span of whole rows, kept as two row indices with lock flags. Project looks both rows
 * up in the worksheet's Rows collection and builds a full-row range between them, and GetText
 * writes first row name, colon, second row name using the naming convention.
 */
using System.Text;
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Expressions
{
    internal class RowReferenceToken : DimensionReferenceToken
    {
        public RowReferenceToken(int firstIndex, bool firstLocked, int secondIndex, bool secondLocked) : base(firstIndex, firstLocked, secondIndex, secondLocked) { }

        public override RangeReference Project(Worksheet worksheet)
        {
            return new FullRowRangeReference(new AnchoredRowReference(worksheet.Rows[FirstIndex], FirstlLocked), new AnchoredRowReference(worksheet.Rows[SecondIndex], SecondLocked));
        }

        public override string GetText(CellNamingConvention convention)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(convention.GetRowName(FirstIndex, FirstlLocked));
            sb.Append(":");
            sb.Append(convention.GetRowName(SecondIndex, SecondLocked));
            return sb.ToString();
        }
    }
}
