/*
 * Shows table data on a timeline view after an asynchronous load. LoadData accepts only
 * IDataContent, takes the table from lazy-load content, and builds and initializes a new view
 * model. View and ViewModel create their objects on first access, and Dispose drops all three
 * references.
 */
using System;
using System.Windows;
using Common.Resources;
using Data.Models;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using WPFComponents.Core;
using WPFComponents.ModelViewers;
using WPFComponents.Views;
using WPFComponents.WPFGrid;

namespace WPFComponents.DataDisplay.TimeLine
{
    internal class TimeLineDataDisplayViewContent : AbstractAsyncViewContent<TimeLineDataDisplayController>
    {
        private TimeLineViewViewModel _viewModel;
        private TimeLineView _view;
        private ITableData _tableData;

        public void SetSelection(WPFSearchMatch searchMatch)
        {
        }

        protected override void LoadData(object param)
        {
            base.LoadData(param);
            // Any other parameter type is rejected with an ArgumentException before this class's
            // fields change.
            if (!(param is IDataContent))
            {
                throw new ArgumentException("Unknown param type");
            }
            // The content is expected to be a LazyLoadDataContent<ITableData>; each call replaces
            // the previous view model.
            var d = param as LazyLoadDataContent<ITableData>;
            _tableData = d.InitializeData;
            _viewModel = new TimeLineViewViewModel();
            _viewModel.Initialize(_tableData);
        }

        #region Overrides of WPFFrameworkElementViewContent<TimeLineDataDisplayController,ITableData>

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed check makes repeated calls do nothing; the base runs before the
            // fields are cleared.
            if (!IsDisposed)
            {
                base.Dispose(disposing);
                if (disposing)
                {
                    _tableData = null;
                    _view = null;
                    _viewModel = null;
                }
            }
        }

        #endregion

        #region Overrides of WPFFrameworkElementViewContent<TimeLineDataDisplayController,ITableData>

        protected override FrameworkElement View
        {
            get
            {
                if (_view == null)
                {
                    // Created once, with no data context of its own.
                    _view = new TimeLineView() {DataContext = null};
                }
                return _view;
            }
        }

        #endregion

        #region Overrides of WPFFrameworkElementViewContent<TimeLineDataDisplayController,ITableData>

        protected override object ViewModel
        {
            get
            {
                // Falls back to an empty, uninitialized view model when LoadData has not run;
                // LoadData later replaces it.
                if (_viewModel == null)
                {
                    _viewModel = new TimeLineViewViewModel();
                }
                return _viewModel;
            }
        }

        #endregion

        #region Overrides of WPFCommonViewContent<ITableData>

        protected override string GetTitle()
        {
            return ResourceService.GetString("GraphicView");
        }

        #endregion
    }
}
