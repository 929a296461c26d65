/*
 * Table node of the item view-model tree; it holds column children and accepts visitors.
 */
using WPFComponents.DecodingTool.Logic.DataSource;
using WPFComponents.DecodingTool.UI.Extensions;
using WPFComponents.DecodingTool.UI.ViewModels.Common.Visitors;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common
{
    public class TableItemViewModel : CompositeItemViewModel<ColumnItemViewModel, ITableDataSource>
    {
        public override void Accept(IItemViewModelVisitor visitor, bool isRecursive)
        {
            // When recursive, the columns accept the visitor before the table itself is visited.
            if (isRecursive)
            {
                Children.ForEach(x => x.Accept(visitor, true));
            }
            visitor.Visit(this);
        }
    }
}
