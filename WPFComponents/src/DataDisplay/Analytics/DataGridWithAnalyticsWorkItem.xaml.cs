/*
 * Builds one docking window with a table document view and an analytics filter pane. Initialize
 * creates both child controllers with this work item as their parent and takes the window title
 * from the table view. It also links the pane's filter-changed event to a refresh of the table's
 * filter, so changing filters in the pane re-filters the table. Dispose removes that link.
 */
using WPFComponents.Core;
using WPFComponents.DataDisplay.WPFTables;

namespace WPFComponents.DataDisplay.Analytics
{
    class DataGridWithAnalyticsWorkItem : AbstractWorkItem<DataGridWithAnalyticsController>
    {
        private DataGridWithAnalyticsControl _dataGridWithAnalyticsControl;
        private WPFTableDataDisplayController _tableController;
        private AnalyticsFilterTableController _analyticsFilterController;

        internal WPFTableDataDisplayController TableController { get { return _tableController; } }
        internal AnalyticsFilterTableController AnalyticsFilterController { get { return _analyticsFilterController; } }
        
        public override void Initialize()
        {
            _dataGridWithAnalyticsControl = new DataGridWithAnalyticsControl();
            DockManager = _dataGridWithAnalyticsControl.DockManager;
            _tableController = ViewControllerFactory.Create<WPFTableDataDisplayViewContent, WPFTableDataDisplayController>(this);
            _analyticsFilterController = ViewControllerFactory.Create<AnalyticsFilterTableViewContent, AnalyticsFilterTableController>(this);

            Title = _tableController.ViewContent.Title;
            ShowView(_tableController.ViewContent, ViewStyle.Document, false);
            _dataGridWithAnalyticsControl.AnalyticsFilterPane.Content = _analyticsFilterController.ViewContent;
            _analyticsFilterController.ViewContent.IsFilterChanged += ViewContentIsFilterChanged;
            
            Content = _dataGridWithAnalyticsControl;
        }

        void ViewContentIsFilterChanged()
        {
            // The table re-runs its external filter, which the controller set to the pane's
            // FilterItem.
            _tableController.ViewContent.RefreshFilter();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // This needs Initialize to have run, since _analyticsFilterController is assigned
                // there.
                _analyticsFilterController.ViewContent.IsFilterChanged -= ViewContentIsFilterChanged;  
            }
            
            base.Dispose(disposing);    
        }
        
    }
}
