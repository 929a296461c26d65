/*
 * Supplies the graphical timeline display for table data as an asynchronously loaded view.
 * LoadData takes the table data passed in and builds a fresh timeline view model initialized with
 * it. The View and ViewModel properties create their objects lazily when asked. Dispose does its
 * work once, guarded by IsDisposed, and drops its references after the base dispose.
 */
using System.Windows;
using Common.Resources;
using Data.Models;
using Presentation.Core;
using WPFComponents.DataTemplates;
using WPFComponents.Dictionary;
using Presentation.ModelViewers;
using WPFComponents.Views;
using WPFComponents.WPFGrid;

namespace Presentation.DataDisplay.TimeLine
{
    internal class TimeLineDataDisplayViewContent : AbstractAsyncViewContent<TimeLineDataDisplayController>
    {
        #region Members

        private TimeLineViewViewModel _viewModel;
        private TimeLineView _view;
        private ITableData _tableData;
        #endregion

        #region Public - Properties

        public void SetSelection(WPFSearchMatch searchMatch)
        {

        }
        
        #endregion
        protected override void LoadData(object param)
        {
            base.LoadData(param);

            // A parameter that isn't ITableData becomes null and is still passed to Initialize.
            _tableData = param as ITableData;
            // Replaces any view model already created by the ViewModel getter.
            _viewModel = new TimeLineViewViewModel();
            _viewModel.Initialize(_tableData);
        }

        #region Protected Members
        protected override void Dispose(bool disposing)
        {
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
        protected override FrameworkElement View
        {
            get
            {
                if (_view == null)
                {
                    // DataContext starts null; nothing in this class assigns it.
                    _view = new TimeLineView {DataContext = null};
                }

                return _view;
            }
        }


        protected override object ViewModel
        {
            get
            {
                if (_viewModel == null)
                {
                    _viewModel = new TimeLineViewViewModel();
                }
                
                return _viewModel;
            }
        }

        protected override string GetTitle()
        {
            return ResourceService.GetString("GraphicView");
        }
        #endregion
    }
}
