/*
 * Hosts the analytics filter grid and exposes its filter for another table to use. Bind picks a
 * grid view model from the table's row type, gives it the table and relays its filter-changed
 * event through IsFilterChanged. FilterItem is the predicate the other table calls, so Bind must
 * run before it. On disposal, if the layout allows saving and something changed, the grid's
 * current columns are written back to the table's layout and saved; the view model is then
 * unhooked and disposed.
 */
using System;
using WPFComponents.Core;
using WPFComponents.ModelViewers.WpfDataGrid;
using WPFComponents.WPFGrid;
using Services.Logger;
using WPFComponents.ModelPresenter;
using WPFComponents.Services.Layout;
using System.Linq;

namespace WPFComponents.DataDisplay.Analytics
{
    class AnalyticsFilterTableViewContent : AbstractViewContent<AnalyticsFilterTableController>
    {
        private ITableData _itableData;
        private AnalyticsFilterTable _view;
        private AnalyticsDataGridVM _dataGridVM;
        private bool _setHighlighted;

        public event Action IsFilterChanged;

        public void InvokeIsFilterChanged()
        {
            // Copying the delegate to a local means a handler that unsubscribes between the null
            // check and the call cannot cause a null call.
            Action handler = IsFilterChanged;
            if (handler != null)
                handler();
        }

        public AnalyticsFilterTableViewContent()
        {
            Content = _view = new AnalyticsFilterTable();
        }

        public override void Initialize()
        {
        }

        public void Bind(ITableData table)
        {
            _itableData = table;

            _dataGridVM = CreateVM(_itableData.DataType);
            // This is set before Initialize so the value is already in place while the view model
            // loads the table.
            _dataGridVM.WatchListsResultHighlight = _setHighlighted;
            _dataGridVM.Initialize(table);
            // Dispose removes this handler; without that, the view model would keep this content
            // alive.
            _dataGridVM.IsFilterChanged += DataGridVMIsFilterChanged;

            _view.DataContext = _dataGridVM;
        }

        void DataGridVMIsFilterChanged()
        {
            InvokeIsFilterChanged();
        }

        /// <summary>
        /// Maps the table's row type to a grid view model. For example, rows of
        /// AnalyticsActivityPhoneModelVM get an AnalyticsPhoneDataGridVM. Any type not listed
        /// throws ArgumentException, and that exception comes out of Bind.
        /// </summary>
        AnalyticsDataGridVM CreateVM(Type dataType)
        {
            if (dataType == typeof(AnalyticsActivityModelVM))
                return new AnalyticsDataGridVM();

            if (dataType == typeof(AnalyticsActivityPhoneModelVM))
                return new AnalyticsPhoneDataGridVM();

            if (dataType == typeof(AnalyticsActivityEmailModelVM))
                return new AnalyticsEmailDataGridVM();

            if (dataType == typeof(AnalyticsActivityOtherModelVM))
                return new AnalyticsOtherDataGridVM();

            throw new ArgumentException(string.Format("Unsupported type '{0}'", dataType.Name));
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                // Layout saving is wrapped so that a failure is only logged and the view model is
                // still disposed below.
                try
                {
                    // Nothing is saved when no table was bound; cleanup and base.Dispose
                    // below still run.
                    if (_itableData != null && _itableData.Layout != null && _itableData.Layout.SaveChanges)
                    {
                        var currentLayout = _view.Grid.GetCurrentColumnsLayout();
                        TableLayout setLayout = null;
                        if (currentLayout != null)
                        {
                            // If the layout already reports changes, the current columns replace
                            // it. Otherwise they replace it only if at least one column is marked
                            // changed, so an untouched grid is not saved.
                            if (_itableData.Layout.HasChanges)
                            {
                                _itableData.Layout.Columns.Clear();
                                _itableData.Layout.Columns.AddRange(currentLayout);
                                setLayout = _itableData.Layout;
                            }
                            else
                            {
                                var changedColumn = currentLayout.FirstOrDefault(col => col.IsChanged);
                                if (changedColumn != null)
                                {
                                    _itableData.Layout.Columns.Clear();
                                    _itableData.Layout.Columns.AddRange(currentLayout);
                                    setLayout = _itableData.Layout;
                                }
                            }
                        }

                        // setLayout stays null when the grid gave no layout or nothing changed,
                        // and then nothing is saved.
                        if (setLayout != null)
                            LayoutService.SetModelLayout(setLayout);
                    }
                }
                catch (Exception ex)
                {
                    ServiceLog.Error(ex);
                }

                if (disposing)
                {
                    _view = null;
                    if (_dataGridVM != null)
                    {
                        _dataGridVM.IsFilterChanged -= DataGridVMIsFilterChanged;
                        _dataGridVM.Dispose();
                        _dataGridVM = null;
                    }
                }

                base.Dispose(disposing);
            }
        }
        
        public bool FilterItem(object item)
        {
            // With the filter off every row passes. With it on, a row passes only when some
            // filtered activity matches the row's underlying timeline model.
            if (!_dataGridVM.IsFilterOn)
                return true;

            var activities = _itableData.Data.OfType<AnalyticsActivityModelVM>();
            // The cast throws if the item is not a TimeLineModelVM, so this predicate only fits
            // tables of timeline rows.
            var model = (TimeLineModelVM) item;
            return activities.Any(a => a.IsFiltered && a.Matches((global::Data.Models.TimeLineModel)model.Data));
        }
    }
}
