/*
 * Database node of the item view-model tree; it holds table children and passes visitors down to
 * them.
 */
using WPFComponents.DecodingTool.Logic.DataSource;
using WPFComponents.DecodingTool.UI.Extensions;
using WPFComponents.DecodingTool.UI.ViewModels.Common.Visitors;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common
{
    public class DatabaseItemViewModel : CompositeItemViewModel<TableItemViewModel, IDatabaseDataSource>
    {
        public override void Accept(IItemViewModelVisitor visitor, bool isRecursive)
        {
            // When recursive, each table is visited before the database itself, so the traversal
            // is post-order.
            if (isRecursive)
            {
                Children.ForEach(x => x.Accept(visitor, true));
            }
            visitor.Visit(this);
        }
    }
}
