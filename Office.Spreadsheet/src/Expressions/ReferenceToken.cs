using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Expressions
{
    internal abstract class ReferenceToken
    {
        /// <summary>
        /// The text depends on the naming convention passed in.
        /// </summary>
        public abstract string GetText(CellNamingConvention convention);
    }

    /// <summary>
    /// A range reference token (e.g., a cell name, cell range, or integral column/row).
    /// </summary>
    internal abstract class RangeReferenceToken : ReferenceToken
    {
        /// <summary>
        /// Resolves the token against the given worksheet.
        /// </summary>
        public abstract RangeReference Project(Worksheet worksheet);
    }
}
