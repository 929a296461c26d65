/*
 * Row node of the item view-model tree; it holds cell children, offers a name-keyed view of them,
 * and passes visitors down to them.
 */
using System.Collections.Generic;
using System.Linq;
using WPFComponents.DecodingTool.Logic.DataSource;
using WPFComponents.DecodingTool.UI.Extensions;
using WPFComponents.DecodingTool.UI.ViewModels.Common.Visitors;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common
{
    public class RowItemViewModel : CompositeItemViewModel<CellItemViewModel, IRowDataSource>
    {
        #region Cells

        public IDictionary<string, CellItemViewModel> Cells
        {
            // Builds a new dictionary on every read, keyed by each cell's column model name; if
            // two cells share a column name, ToDictionary throws ArgumentException.
            get { return Children.ToDictionary(x => x.Column.Model.Name); }
        }

        #endregion


        public override void Accept(IItemViewModelVisitor visitor, bool isRecursive)
        {
            if (isRecursive)
            {
                Children.ForEach(x => x.Accept(visitor, true));
            }
            visitor.Visit(this);
        }
    }
}
