using System.Collections.Generic;
using System.Text;
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Expressions
{
    class RangeReferenceInfo
    {
        private readonly List<ReferenceToken> _tokens;

        /// <summary>
        /// Returns the list itself, so changes made by callers are seen here.
        /// </summary>
        public List<ReferenceToken> Tokens
        {
            get
            {
                return _tokens;
            }
        }
    }

    /// <summary>
    /// Whole-column reference such as A:C. Indices resolve to worksheet columns only when
    /// projected.
    /// </summary>
    internal class ColumnReferenceToken : DimensionReferenceToken
    {
        public ColumnReferenceToken(int firstIndex, bool firstLocked, int secondIndex, bool secondLocked)
            : base(firstIndex, firstLocked, secondIndex, secondLocked)
        {
        }

        public override RangeReference Project(Worksheet worksheet)
        {
            // Each end carries its own lock flag, so one end can be anchored while the other stays
            // relative.
            return new FullColumnRangeReference(new AnchoredColumnReference(worksheet.Columns[FirstIndex], FirstlLocked), new AnchoredColumnReference(worksheet.Columns[SecondIndex], SecondLocked));
        }

        public override string GetText(CellNamingConvention convention)
        {
            StringBuilder sb = new StringBuilder();
            // Ends are written in stored order, so a reversed pair stays reversed in the text.
            sb.Append(convention.GetColumnName(FirstIndex, FirstlLocked));
            sb.Append(":");
            sb.Append(convention.GetColumnName(SecondIndex, SecondLocked));
            return sb.ToString();
        }
    }
}
