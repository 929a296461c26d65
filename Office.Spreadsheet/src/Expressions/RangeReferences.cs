/*
 * Turns parsed reference tokens into ranges on a worksheet. RangeReferenceInfo holds a sequence of
 * tokens, labels them in A1 notation, and projects them onto a worksheet either as a two-corner
 * cell range or as the rectangle bounding every token. ColumnReferenceToken covers a span of whole
 * columns. It projects to a full-column reference with each end's lock flag and prints as two
 * column names around a colon.
 */
using System.Collections.Generic;
using System.Text;
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Expressions
{
    class RangeReferenceInfo
    {
        /// <summary>
        /// Kept by reference; Tokens returns this same list.
        /// </summary>
        private readonly List<ReferenceToken> _tokens;

        public RangeReferenceInfo(List<ReferenceToken> tokens)
        {
            _tokens = tokens;
        }

        /// <summary>
        /// The tokens joined by colons in A1 notation, such as "A1:B2".
        /// </summary>
        public string Label
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (ReferenceToken token in _tokens)
                {
                    if (sb.Length > 0)
                        sb.Append(':');
                    sb.Append(token.GetText(CellNamingConventions.A1NamingConvention));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// The range the tokens describe on the given worksheet: one token as it stands, two cells
        /// as opposite corners, or else the rectangle bounding all of them.
        /// </summary>
        public RangeReference Project(Worksheet worksheet)
        {
            SingleWorksheetRangeFactory factory = new SingleWorksheetRangeFactory(worksheet, worksheet, CellReferenceMode.Dynamic);
            // Two cell tokens keep their own cell references as corners rather than being merged
            // into a bounding range.
            if (_tokens.Count == 2 && _tokens[0] is CellReferenceToken && _tokens[1] is CellReferenceToken)
                return new MultiCellsRangeReference(factory.GetCellReference((CellReferenceToken)_tokens[0]), factory.GetCellReference((CellReferenceToken)_tokens[1]));
            // An empty token list returns null. A single token returns its own reference
            // unchanged.
            RangeReference result = null;
            foreach (ReferenceToken token in _tokens)
            {
                RangeReference reference = factory.GetRangeReference(token);
                if (result == null)
                {
                    result = reference;
                    continue;
                }
                // The running bounds are grown to take in both corners of the next token. For
                // example, if the range so far is B2:C3 and the next token is A5, the new bounds
                // are A2:C5.
                RangeAddress bounds = new RangeAddress(result.Range.Address.TopLeft, result.Range.Address.BottomRight).Extend(reference.Range.Address.TopLeft).Extend(reference.Range.Address.BottomRight);
                // From the second token onward, the result is a new range built from the bounds,
                // not one of the tokens' references.
                result = Range.Create(worksheet, bounds).ToReference();
            }
            return result;
        }

        public List<ReferenceToken> Tokens
        {
            get
            {
                return _tokens;
            }
        }
    }

    internal class ColumnReferenceToken : DimensionReferenceToken
    {
        public ColumnReferenceToken(int firstIndex, bool firstLocked, int secondIndex, bool secondLocked)
            : base(firstIndex, firstLocked, secondIndex, secondLocked)
        {
        }

        public override RangeReference Project(Worksheet worksheet)
        {
            // The two indices select columns from the worksheet, and each end keeps its own lock
            // flag.
            return new FullColumnRangeReference(new AnchoredColumnReference(worksheet.Columns[FirstIndex], FirstlLocked), new AnchoredColumnReference(worksheet.Columns[SecondIndex], SecondLocked));
        }

        public override string GetText(CellNamingConvention convention)
        {
            StringBuilder sb = new StringBuilder();
            // The column names come from the given naming convention with each end's lock flag, so
            // the same token prints differently under different conventions.
            sb.Append(convention.GetColumnName(FirstIndex, FirstlLocked));
            sb.Append(":");
            sb.Append(convention.GetColumnName(SecondIndex, SecondLocked));
            return sb.ToString();
        }
    }
}
