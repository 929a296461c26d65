namespace WPFComponents.DecodingTool.UI.ViewModels.Common.Visitors
{
    /// <summary>
    /// Defines what type of items will a visitor open.
    /// </summary>
    public interface IItemViewModelVisitor
    {
        /// <summary>
        /// Visits the specified visitee.
        /// </summary>
        /// <param name="visitee">The visitee.</param>
        void Visit(DatabaseItemViewModel visitee);

        /// <summary>
        /// Visits the specified visitee.
        /// </summary>
        /// <param name="visitee">The visitee.</param>
        void Visit(TableItemViewModel visitee);

        /// <summary>
        /// Visits the specified visitee.
        /// </summary>
        /// <param name="visitee">The visitee.</param>
        void Visit(ColumnItemViewModel visitee);

        /// <summary>
        /// Visits the specified visitee.
        /// </summary>
        /// <param name="visitee">The visitee.</param>
        void Visit(RowItemViewModel visitee);

        /// <summary>
        /// Visits the specified visitee.
        /// </summary>
        /// <param name="visitee">The visitee.</param>
        void Visit(CellItemViewModel visitee);
    }
}
