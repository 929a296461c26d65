/*
 * Visitor that sends each visited item view model to a delegate property chosen by the item's
 * type, so callers can supply lambdas instead of writing a visitor class. Each Visit method first
 * checks that the item is not null. It then calls WithAny, followed by the handler for that item's
 * type.
 */
using System;
using CuttingEdge.Conditions;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common.Visitors
{
    public class SelectorItemViewModelVisitor : IItemViewModelVisitor
    {
        #region IsRecursive

        public bool IsRecursive { get; set; }

        #endregion


        #region WithAny

        public Action<IItemViewModel> WithAny { get; set; }

        #endregion


        #region WithDatabase

        public Action<DatabaseItemViewModel> WithDatabase { get; set; }

        #endregion


        #region WithTable

        public Action<TableItemViewModel> WithTable { get; set; }

        #endregion


        #region WithColumn

        public Action<ColumnItemViewModel> WithColumn { get; set; }

        #endregion


        #region WithRow

        public Action<RowItemViewModel> WithRow { get; set; }

        #endregion


        #region WithCell

        public Action<CellItemViewModel> WithCell { get; set; }

        #endregion


        /// <summary>
        /// Empty handler used as the default so that unset handlers do nothing; being generic, it
        /// converts to each of the Action types.
        /// </summary>
        public static void DoNothing<T>(T visitee)
        {}


        /// <summary>
        /// Sets every handler to DoNothing so a caller can assign only the handlers it needs; if a
        /// handler is later set to null, the matching Visit throws NullReferenceException.
        /// </summary>
        public SelectorItemViewModelVisitor()
        {
            WithAny = DoNothing;
            WithDatabase = DoNothing;
            WithTable = DoNothing;
            WithColumn = DoNothing;
            WithRow = DoNothing;
            WithCell = DoNothing;
        }


        #region IItemViewModelVisitor implementation

        public void Visit(DatabaseItemViewModel visitee)
        {
            // Condition.Requires throws ArgumentNullException for a null visitee before any
            // handler runs.
            Condition.Requires(visitee, "visitee").IsNotNull();
            WithAny(visitee);
            WithDatabase(visitee);
        }

        public void Visit(TableItemViewModel visitee)
        {
            Condition.Requires(visitee, "visitee").IsNotNull();
            WithAny(visitee);
            WithTable(visitee);
        }

        public void Visit(ColumnItemViewModel visitee)
        {
            Condition.Requires(visitee, "visitee").IsNotNull();
            WithAny(visitee);
            WithColumn(visitee);
        }

        public void Visit(RowItemViewModel visitee)
        {
            Condition.Requires(visitee, "visitee").IsNotNull();
            WithAny(visitee);
            WithRow(visitee);
        }

        public void Visit(CellItemViewModel visitee)
        {
            Condition.Requires(visitee, "visitee").IsNotNull();
            WithAny(visitee);
            WithCell(visitee);
        }

        #endregion
    }
}
