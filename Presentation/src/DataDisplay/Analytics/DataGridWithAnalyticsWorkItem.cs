/*
 * Builds a composite view that pairs a data table with an analytics filter pane and keeps the
 * table filtered in step with that pane. Initialize creates the hosting control, adopts its dock
 * manager, and creates a table controller and a filter controller through ViewControllerFactory.
 * It then shows the table as a document and places the filter view in the control's filter pane.
 * Each filter change on the filter view calls RefreshFilter on the table view. Dispose removes
 * that subscription, so it expects Initialize to have run.
 */
using Presentation.Core;
using Presentation.Workspace;
using WPFComponents.Utils.MVVM;
using Presentation.DataDisplay.WPFTables;

namespace Presentation.DataDisplay.Analytics
{
    internal class DataGridWithAnalyticsWorkItem : AbstractWorkItem<DataGridWithAnalyticsController>
    {
        private DataGridWithAnalyticsControl _dataGridWithAnalyticsControl;

        private WPFTableDataDisplayController _tableController;
        private AnalyticsFilterTableController _analyticsFilterController;

        internal WPFTableDataDisplayController TableController
        {
            get { return _tableController; }
        }
        internal AnalyticsFilterTableController AnalyticsFilterController
        {
            get { return _analyticsFilterController; }
        }

        public override void Initialize()
        {
            _dataGridWithAnalyticsControl = new DataGridWithAnalyticsControl();

            // Taken from the hosting control before ShowView below places the table view.
            DockManager = _dataGridWithAnalyticsControl.DockManager;

            _tableController =
                ViewControllerFactory.Create
                    <WPFTableDataDisplayViewContent, WPFTableDataDisplayController>(this);
            _analyticsFilterController =
                ViewControllerFactory.Create
                    <AnalyticsFilterTableViewContent, AnalyticsFilterTableController>(
                        this);

            Title = _tableController.ViewContent.Title;

            ShowView(_tableController.ViewContent, ViewStyle.Document,false);

            _dataGridWithAnalyticsControl.AnalyticsFilterPane.Content =
                _analyticsFilterController.ViewContent;

            // Removed in Dispose; while subscribed, the filter view holds a reference to this work
            // item.
            _analyticsFilterController.ViewContent.IsFilterChanged += ViewContentIsFilterChanged;

            Content = _dataGridWithAnalyticsControl;
        }

        private void ViewContentIsFilterChanged()
        {
            _tableController.ViewContent.RefreshFilter();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _analyticsFilterController.ViewContent.IsFilterChanged -= ViewContentIsFilterChanged;
            }
            base.Dispose(disposing );
        }
    }
}
