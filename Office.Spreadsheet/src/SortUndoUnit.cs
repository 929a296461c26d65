namespace Office.Spreadsheet {
    using Office.Core;

    /// <summary>
    /// CompositeUndoUnit for Sorts
    /// </summary>
    internal class SortUndoUnit : CompositeUndoUnit {
        /// <summary>
        /// Initializes a new instance of the <see cref="SortUndoUnit"/> class.
        /// </summary>
        public SortUndoUnit()
            : base("Sort") {
        }

    }

}
