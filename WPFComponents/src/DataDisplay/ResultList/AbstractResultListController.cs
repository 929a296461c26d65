/*
 * Base controller for result list panels, with empty virtual hooks that the view content wires to
 * list events. It also has a count handler that passes the unfiltered total to the view, so the
 * title can show the visible rows against all rows.
 */
using WPFComponents.Core;
using Components.VirtualListView;
using Components.FilterableVirtualListView;

namespace WPFComponents.DataDisplay.ResultList
{
    internal abstract class AbstractResultListController<TController, TView> :
        AbstractController<TView>
        where TController : AbstractResultListController<TController, TView>
        where TView : AbstractResultListViewContent<TView, TController>
    {
        public virtual void OnResultsListItemClicked(ItemClickedEventArgs e){}

        public virtual void OnResultsListDoubleClick(){}

        public virtual void OnSelectedItemIndexChanged(){}

        public virtual void OnResultListItemsChanged(ItemsChangedEventArgs e){}

        public void OnItemCountChanged(object senger, ItemsCountChangedEventArgs eventArgs)
        {
            SetResultCountForFiler(ViewContent.OutputName, eventArgs.WholeDataCount);
        }

        public void SetResultCountForFiler(string name, int origCount)
        {
            ViewContent.SetResultCountForFilter(name, origCount);
        }
    }
}
