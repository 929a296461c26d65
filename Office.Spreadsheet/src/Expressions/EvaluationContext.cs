namespace Office.Spreadsheet.Expressions
{
    /// <summary>
    /// The context in which an Expression is Evaluated
    /// </summary>
    internal abstract class EvaluationContext
    {
        /// <summary>
        /// The Cell containing the <see cref="Expression"/>
        /// </summary>
        public abstract Cell Target { get; }
        /// <summary>
        /// The relative address the context is evaluating in
        /// </summary>
        public abstract CellRelativeAddress Offset { get; }
        /// <summary>
        /// The <see cref="Worksheet"/> for the context
        /// </summary>
        public abstract Worksheet Worksheet { get; }
        /// <summary>
        /// The <see cref="Office.Spreadsheet.Workbook"/> for the context
        /// </summary>
        public abstract Workbook Workbook { get; }

        /// <summary>
        /// Returns a context shifted by the given address. Shifts add up, so nested calls
        /// accumulate.
        /// </summary>
        internal abstract EvaluationContext CreateOffseted(CellRelativeAddress cellRelativeAddress);
    }
}

namespace Office.Spreadsheet
{
    /// <summary>
    /// The context in which an expression is evaluated for worksheet level operations
    /// </summary>
    internal abstract class WorksheetLevelEvaluationContext : Office.Spreadsheet.Expressions.EvaluationContext
    {
        /// <summary>
        /// Sealed so that the workbook is always the worksheet's workbook and cannot disagree with
        /// it.
        /// </summary>
        public sealed override Workbook Workbook
        {
            get
            {
                return Worksheet.Workbook;
            }
        }
    }
}
