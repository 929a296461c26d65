/*
 * Shows table data as thumbnails that are loaded asynchronously. LoadData takes the table from
 * lazy-load content, creates a fresh view model, hooks its ItemChosen event and initializes it.
 * Selection changes copy IsActivated onto that model, and choosing a file item opens it as a
 * document. SelectItems changes exclusion state through the report service's shared
 * ExclusionManager, fetched once in the constructor. Methods that touch the view model need
 * LoadData to have run first.
 */
using System;
using System.Collections.Generic;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Logic.Services.Media;
using Logic.Services.Reports;
using WPFComponents.Core;
using WPFComponents.DataBinding.DataFiles;
using WPFComponents.Utils;
using WPFComponents.ViewModels;
using WPFComponents.Views;
using WPFComponents.WPFGrid;

namespace WPFComponents.DataDisplay.Thumbnails
{
    internal class ThumbnailDisplayViewContent : AbstractAsyncViewContent<ThumbnailDisplayController>
    {
        private readonly ThumbnailView _thumbnailViewControl;
        private ThumbnailViewModel _thumbnailViewModel;
        private readonly ExclusionManager _exclusionManager;

        public ThumbnailDisplayViewContent()
            : base()
        {
            Title = ResourceService.GetString("ClientDataDisplayThumbnailDisplayThumbnailView");
            _exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;
            _thumbnailViewControl = new ThumbnailView();
            Content = _thumbnailViewControl;
        }

        /// <summary>
        /// The base runs first and its IsActivated value is then copied to the view model; before
        /// LoadData there is no model to update.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            if (_thumbnailViewModel != null)
            {
                _thumbnailViewModel.IsActivated = IsActivated;
            }
        }

        public override void OnDeselected()
        {
            base.OnDeselected();
            if (_thumbnailViewModel != null)
            {
                _thumbnailViewModel.IsActivated = IsActivated;
            }
        }

        protected override System.Windows.FrameworkElement View
        {
            get { return _thumbnailViewControl; }
        }

        protected override object ViewModel
        {
            get { return _thumbnailViewModel; }
        }

        protected override string GetTitle()
        {
            return Title;
        }

        /// <summary>
        /// Public so callers can set it. LoadData only overwrites it when given an IDataContent;
        /// otherwise the current value is passed to the new view model.
        /// </summary>
        public ITableData TableData { get; set; }

        protected override void LoadData(object param)
        {
            base.LoadData(param);
            if (param is IDataContent)
            {
                // An IDataContent here is expected to be a LazyLoadDataContent<ITableData>, whose
                // InitializeData supplies the table.
                var d = param as LazyLoadDataContent<ITableData>;
                TableData = d.InitializeData;
            }
            _thumbnailViewModel = new ThumbnailViewModel() { IsActivated = IsActivated };
            _thumbnailViewModel.ItemChosen += ThumbnailViewControlOnItemChosen;
            _thumbnailViewModel.Initialize(TableData);
        }

        public void SetExternalFilter(Func<object, bool> filterMethod)
        {
            _thumbnailViewModel.ExternalFilter = filterMethod;
        }

        public void RefreshFilter()
        {
            _thumbnailViewModel.RefreshFilter();
        }

        /// <summary>
        /// Toggles each item, so an item listed twice ends in its original state; a null list is
        /// ignored.
        /// </summary>
        public void SelectItems(IEnumerable<object> selectedItems)
        {
            if (selectedItems != null)
            {
                foreach (var eventTableRow in selectedItems)
                {
                    _exclusionManager.ToggleExcluded(eventTableRow);
                }
            }
        }
        /// <summary>
        /// Sets every item to the given state, so duplicates and repeated calls give the same
        /// result.
        /// </summary>
        public void SelectItems(IEnumerable<object> selectedItems, bool exclude)
        {
            if (selectedItems != null)
            {
                foreach (var eventTableRow in selectedItems)
                {
                    _exclusionManager.SetExcluded(eventTableRow, exclude);
                }
            }
        }


        /// <summary>
        /// Only DataFileItem entries open as documents; other chosen items are ignored.
        /// </summary>
        private static void ThumbnailViewControlOnItemChosen(object sender, ItemChosenEventArgs itemChosenEventArgs)
        {
            var item = itemChosenEventArgs.Item as DataFileItem;
            if (item != null)
            {
                var dw = new DataFileItemDocumentWrapper(item);
                dw.Open();
            }
        }

        /// <summary>
        /// Reinitializes the existing view model with the given items and binds it to the control.
        /// </summary>
        internal void DisplayThumbnails(IEnumerable<DataFileItem> thumbnails)
        {
            _thumbnailViewModel.Initialize(thumbnails);
            _thumbnailViewControl.DataContext = _thumbnailViewModel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _thumbnailViewModel != null)
            {
                _thumbnailViewModel.ItemChosen -= ThumbnailViewControlOnItemChosen;
                _thumbnailViewModel.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
