/*
 * Base for controllers that receive results-list events. The click, double-click, selection and
 * items-changed hooks do nothing until a subclass overrides them. The item-count handler takes
 * WholeDataCount from the event and passes it, with the view's output name, to the view's filter
 * count display.
 */
using Components.FilterableVirtualListView;
using Components.VirtualListView;
using Presentation.Core;
using Presentation.DataBinding.Data;
using Services;
using Utils;
using Logic.Services;
using Logic.Services.ApplicationConfiguration;

namespace Presentation.DataDisplay.ResultList
{
    /// <summary>
    /// This abstract class is made for handling EVENTS from the ResultsList
    /// </summary>
    internal abstract class AbstractResultListController<TController, TView> : AbstractController<TView>
        where TController : AbstractResultListController<TController, TView>
        where TView : AbstractResultListViewContent<TView, TController>
    {
        #region Event Functions

        /// <summary>
        /// Here when someone clicks something in the results tab...
        /// </summary>
        public virtual void OnResultsListItemClicked(ItemClickedEventArgs e)
        {
        }

        public virtual void OnResultsListDoubleClick()
        {
            
        }

        public virtual void OnSelectedItemIndexChanged()
        {
        }

        public virtual void OnResultListItemsChanged(ItemsChangedEventArgs e)
        {
        }

        public void OnItemCountChanged(object senger, ItemsCountChangedEventArgs eventArgs)
        {
            TView ViewContentTyped = ViewContent;

            SetResultCountForFiler(ViewContentTyped.OutputName, eventArgs.WholeDataCount);
        }

        public void SetResultCountForFiler(string name, int origCount)
        {
            TView ViewContentTyped = ViewContent;

            ViewContentTyped.SetResultCountForFilter(name, origCount);
        }

        #endregion
    }
}
