/*
 * Table view of location data: after the base load, a MapDataGridVM is created and initialized
 * with TableData and served as the view model. The title comes from the "LocationMap" resource.
 */
using System;
using Zalvetor.Common.UI.WPF.ViewModels;
using WPFComponents.Data;

using Presentation.DataDisplay.TimeLine;
using Presentation.ModelViewers.WpfDataGrid;

using Common.Resources;
using Presentation.Core;

using WPFComponents.ViewModels;

namespace Presentation.DataDisplay.Map
{
    internal class MapDataDisplayViewContent : TableViewContent<MapDataDisplayController>
    {
        private MapDataGridVM _viewModel;
        
        #region Overrides of AbstractViewContent

        protected override object ViewModel
        {
            get { return _viewModel; }
        }

        protected override void LoadData(object param)
        {
            base.LoadData(param);

            _viewModel = new MapDataGridVM();
            _viewModel.Initialize(TableData);
        }

        protected override string GetTitle()
        {
            return ResourceService.GetString("LocationMap");
        }

        /// <summary>
        /// The IsDisposed check makes the body run once. An explicit dispose releases the view
        /// model and clears the field, then the table data if it is disposable, before the base
        /// dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_viewModel != null)
                    {
                        _viewModel.Dispose();
                        _viewModel = null;
                    }

                    var itemsCollection = TableData as IDisposable;
                    if (itemsCollection != null)
                    {//Dispose the data items
                        itemsCollection.Dispose();
                    }
                }

                base.Dispose(disposing);
            }
        }

        #endregion
    }
}
