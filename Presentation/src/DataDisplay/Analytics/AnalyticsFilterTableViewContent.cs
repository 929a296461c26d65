/*
 * Hosts the analytics filter table view. Bind picks a data-grid view model that matches the row
 * type of the bound table data, makes it the view's DataContext and forwards its filter-change
 * notifications. FilterItem is a predicate for timeline items based on the rows marked as filtered
 * in that table. On disposal, the grid's current column layout is saved when the table's layout
 * asks for it. Bind must run before FilterItem, which reads both the view model and the table
 * data.
 */
using System;
using System.Linq;
using Data.Models;
using Layouts.Columns;
using Presentation.Core;
using Presentation.ModelViewers.WpfDataGrid;
using Services.Logger;
using WPFComponents.ModelPresenter;
using WPFComponents.ViewModels;
using WPFComponents.WPFGrid;

namespace Presentation.DataDisplay.Analytics
{
    internal class AnalyticsFilterTableViewContent : AbstractViewContent<AnalyticsFilterTableController>
    {
        #region Internal Fields

        /// <summary>
        /// The table data given to Bind. It supplies the row type, the rows FilterItem checks and
        /// the layout that Dispose may save.
        /// </summary>
        private WPFComponents.WPFGrid.ITableData _itableData;
        private AnalyticsFilterTable _view;
        private AnalyticsDataGridVM _dataGridVM;
        /// <summary>
        /// Copied into the view model's WatchListsResultHighlight on every Bind, before Initialize
        /// runs.
        /// </summary>
        private bool _setHighlighted;

        #endregion Internal Fields

        #region Public Events

        public event Action IsFilterChanged;

        #endregion Public Events

        #region Public Methods
        /// <summary>
        /// The delegate is copied to a local before the null check, so a handler removed between
        /// the check and the call cannot cause a null invocation.
        /// </summary>
        public void InvokeIsFilterChanged()
        {
            Action action = IsFilterChanged;
            if (action != null) action();
        }

        #endregion Public Methods
        public AnalyticsFilterTableViewContent()
        {
            Content = _view = new AnalyticsFilterTable();
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// Order matters here: the highlight flag is set before Initialize, and the view model is
        /// subscribed and fully set up before it becomes the DataContext.
        /// </summary>
        public void Bind(ITableData table)
        {
            _itableData = table;
            _dataGridVM = CreateVM(_itableData.DataType);
            _dataGridVM.WatchListsResultHighlight = _setHighlighted;
            _dataGridVM.Initialize(table);
            _dataGridVM.IsFilterChanged += DataGridVMIsFilterChanged;
            _view.DataContext = _dataGridVM;
        }
        private void DataGridVMIsFilterChanged()
        {
            InvokeIsFilterChanged();
        }
        /// <summary>
        /// Types are matched exactly, so a subclass of a listed row type is not recognised and
        /// throws ArgumentException naming the type. For example, AnalyticsActivityEmailModelVM
        /// rows get an AnalyticsEmailDataGridVM.
        /// </summary>
        private AnalyticsDataGridVM CreateVM(Type dataType)
        {
            if (dataType == typeof(AnalyticsActivityModelVM))
            {
                return new AnalyticsDataGridVM();
            }
            if (dataType == typeof(AnalyticsActivityPhoneModelVM))
            {
                return new AnalyticsPhoneDataGridVM();;
            }
            if (dataType == typeof(AnalyticsActivityEmailModelVM))
            {
                return new AnalyticsEmailDataGridVM();;
            }
            if (dataType == typeof(AnalyticsActivityOtherModelVM))
            {
                return new AnalyticsOtherDataGridVM();;
            }
            throw new ArgumentException(string.Format("Unsupported type '{0}'", dataType.Name));
        }

        /// <summary>
        /// Runs its body only while IsDisposed is false. Layout saving is wrapped so any exception
        /// is logged and swallowed; the managed cleanup and base.Dispose still run after a failure.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                try
                {
                    // The layout is saved only when it allows saving. The grid's current columns
                    // then replace the stored ones if the layout already has changes or at least
                    // one current column reports IsChanged. Otherwise layout stays null and
                    // nothing is saved.
                    if (_itableData != null && _itableData.Layout != null && _itableData.Layout.SaveChanges)
                    {
                        var currentLayout = _view.Grid.GetCurrentColumnsLayout();
                        TableLayout layout = null;

                        if (currentLayout != null)
                        {
                            if (_itableData.Layout.HasChanges)
                            {
                                _itableData.Layout.Columns.Clear();
                                _itableData.Layout.Columns.AddRange(currentLayout);
                                layout = _itableData.Layout;
                            }
                            else if (currentLayout.FirstOrDefault(col => col.IsChanged) != null)
                            {
                                _itableData.Layout.Columns.Clear();
                                _itableData.Layout.Columns.AddRange(currentLayout);
                                layout = _itableData.Layout;
                            }
                        }

                        if (layout != null)
                        {
                            Services.Layout.LayoutService.SetModelLayout(layout);
                        }
                    }
                }

                catch (Exception ex)
                {
                    ServiceLog.Error(ex);
                }

                // Managed references are released only on an explicit dispose. The view model is
                // unsubscribed before it is disposed, so it can no longer call back into this
                // object.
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

        /// <summary>
        /// When the view model's filter is off, every item passes. Otherwise the item must be a
        /// TimeLineModelVM, and any other type fails the cast. It passes only if at least one
        /// activity row marked IsFiltered matches its underlying TimeLineModel, so with no filtered
        /// rows every item fails.
        /// </summary>
        public bool FilterItem(object item)
        {
            if (!_dataGridVM.IsFilterOn)
                return true;
            var castedData = (TimeLineModelVM)item;

            return _itableData.Data.OfType<AnalyticsActivityModelVM>()
                .Any(a => a.IsFiltered && a.Matches((TimeLineModel)castedData.Data));
        }
    }
}
