/*
 * Adds a map view on top of the location grid, showing the same rows. The constructor wires the
 * selection and open commands and reads the offline map settings from IOfflineMapPackageService.
 * It also subscribes to the views configuration so the offline flag follows later changes; Dispose
 * removes that subscription. MapItems builds map markers lazily from the table data through a
 * PointExtractor. Selection commands coming from the map push selections back into the grid.
 * Opening several locations binds them into a new table and wraps it as a document keyed by a GUID
 * combined from their ids. A context menu entry flies the map to the selected location.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using Zalvetor.Common.Services.Interfaces;
using Zalvetor.Common.Services.Infrastructure;
using WPFComponents.Core;
using WPFComponents.DataBinding.Models;
using WPFComponents.Services.Document;
using WPFComponents.Utils;
using WPFComponents.Utils.Behaviors.Interaction;
using WPFComponents.Utils.MVVM;
using Common.MapLibrary.ViewModels;
using Data.Models;
using Data.Models.LocationModels;
using Services;
using Services.Logger;
using WPFComponents.ModelPresenter;
using WPFComponents.ViewModels;
using Logic.DataContent;
using WPFComponents.Utils.Extensions;
using Infrastructure.Interfaces.Data;
using WPFComponents.WPFGrid;
using WPFComponents.DataVirtualization;


namespace WPFComponents.ModelViewers.WpfDataGrid
{
    public class MapDataGridVM : LocationsDataGridVM
    {
        #region Consts & Members

        /// <summary>
        /// Rows whose extracted point equals (0,0) get no go-to-location menu entry.
        /// </summary>
        private static readonly Point ZeroPoint = new Point( 0,0);

        /// <summary>
        /// Set by ShowLocationOnMap with the location to fly to; exposed read-only through
        /// FlyToItemRequest.
        /// </summary>
        private readonly FlyToInteractionRequest _flyToItemRequest;
        /// <summary>
        /// Shared by MapItems, which groups rows into markers, and by the context menu, which reads
        /// one row's point.
        /// </summary>
        private readonly PointExtractor _locationExtractor = new PointExtractor();

        private ICommand _showLocationMainCommand;

        private bool _isWorkingOffline;

        private string _offlineMapHost;

        private int _offlineMapPort;

        /// <summary>
        /// Filled on the first read of MapItems and not rebuilt afterwards within this class.
        /// </summary>
        private IList<LocationItemViewModel> _mapItems;

        #endregion

        #region CTOR

        public MapDataGridVM()
            : base()
        {
            SelectLocationCommand = new ActionCommand<object>(SelectLocationCommandExecute);
            SelectMultipleLocationsCommand = new ActionCommand<object>(SelectMultipleLocationsCommandExecute);
            OpenLocationsCommand = new ActionCommand<object>(OpenLocationsCommandExecute);

            _flyToItemRequest = new FlyToInteractionRequest();
            // The subscription keeps this instance reachable from the configuration object until
            // Dispose(true) removes it.
            ConfigurationSettings.ViewModels.ConfigurationHelper.ViewsConfiguration.PropertyChanged += new PropertyChangedEventHandler(Configuration_PropertyChanged);
            // Host and port are read only here. Configuration_PropertyChanged refreshes only
            // IsWorkingOffline afterwards.
            IsWorkingOffline = ServiceManager.Get<IOfflineMapPackageService>().UseOfflineMaps;
            OfflineMapHost = ServiceManager.Get<IOfflineMapPackageService>().HostName;
            OfflineMapPort = ServiceManager.Get<IOfflineMapPackageService>().Port;
        }
        #endregion

        #region Commands
        public ICommand SelectLocationCommand { get; set; }

        public ICommand SelectMultipleLocationsCommand { get; set; }

        public ICommand OpenLocationsCommand { get; set; }
        #endregion
        #region Properties

        /// <summary>
        /// Like the host and port properties below, this raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        public bool IsWorkingOffline
        {
            get { return _isWorkingOffline; }
            set 
            {
                if (_isWorkingOffline != value)
                {
                    _isWorkingOffline = value;
                    OnPropertyChanged("IsWorkingOffline");
                }
            }
        }

        public string OfflineMapHost
        {
            get { return _offlineMapHost; }
            set
            {
                if (_offlineMapHost != value)
                {
                    _offlineMapHost = value;
                    OnPropertyChanged("OfflineMapHost");
                }
            }
        }

        public int OfflineMapPort
        {
            get { return _offlineMapPort; }
            set
            {
                if (_offlineMapPort != value)
                {
                    _offlineMapPort = value;
                    OnPropertyChanged("OfflineMapPort");
                }
            }
        }

        public FlyToInteractionRequest FlyToItemRequest
        {
            get
            {
                return _flyToItemRequest;
            }
        }

        /// <summary>
        /// The map's markers, one for each point of the grid's rows, read once the grid is initialized.
        /// </summary>
        public IList<LocationItemViewModel> MapItems
        {
            get
            {
                if (_mapItems == null)
                {
                    _mapItems = new List<LocationItemViewModel>();
                    // GetMapPoints yields groups of ModelVM rows by key. Each group becomes one
                    // LocationItemViewModel that holds every row of the group, tagged with the
                    // group's key.
                    foreach (var rows in _locationExtractor.GetMapPoints(_tableData.Data.OfType<ModelVM>()))
                    {
                        var item = new LocationItemViewModel();
                        foreach (var row in rows)
                        {
                            item.AddLocation(row, rows.Key);
                        }
                        _mapItems.Add(item);
                    }
                }
                return _mapItems;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Expects an IList&lt;object&gt; whose first element is a ModelVM; any other argument is
        /// ignored. An empty list makes First() throw.
        /// </summary>
        private void OpenLocationsCommandExecute(object args)
        {
            if (args == null)
            {
                return;
            }
            var selectedItems = args as IList<object>;
            if (selectedItems == null)
            {
                return;
            }

            var firstItem = selectedItems.First() as ModelVM;
            if (firstItem == null)
            {
                return;
            }
            // Folds the id of every other ModelVM into the first id. For example, ids A, B and C
            // give Combine(Combine(A, B), C). The reference check also skips any repeat of the
            // first instance.
            var reportGuid = firstItem.Id;
            foreach (object item in selectedItems)
            {
                var vm = item as ModelVM;

                if (vm == null || vm == firstItem)
                {
                    continue;
                }

                reportGuid = Combine(reportGuid, vm.Id);
            }


            // Unlike the id loop, this cast does not skip non-ModelVM elements. Data that is not a
            // Location becomes a null entry through the as operator.
            ITableData mapTableData = ModelBinder.BindLocationsTable(selectedItems.Select(vm => ((ModelVM)vm).Data as Location).ToList(), typeof(Location).Name, _tableData.ProjectGuid);


            // The title is the localized plural label followed by the count in parentheses, for
            // example "(3)" for three rows. The content factory just returns the table bound
            // above.
            IDocument doc = new WrappedDocument(reportGuid,
                                                   string.Format("{0} ({1})",
                                                                 Common.Resources.ResourceService
                                                                       .GetString("DataModelsLocationPlural"), selectedItems.Count),
                                                   new LazyLoadDataContent<ITableData>("Map", () => { return mapTableData; }));
            DocumentService.Open(doc, _tableData.ProjectGuid);

        }

        /// <summary>
        /// The first 8 bytes are x's low 8 bytes XOR y's high 8 bytes, and the last 8 are x's high
        /// 8 XOR y's low 8. ToUInt64 and GetBytes use the same byte order, so this works byte by
        /// byte. Order matters: Combine(y, x) is Combine(x, y) with its two halves swapped.
        /// </summary>
        public static Guid Combine(Guid x, Guid y)
        {
            byte[] xb = x.ToByteArray();
            byte[] yb = y.ToByteArray();

            return new Guid(BitConverter.GetBytes(BitConverter.ToUInt64(xb, 0) ^ BitConverter.ToUInt64(yb, 8))
                                 .Concat(BitConverter.GetBytes(BitConverter.ToUInt64(xb, 8) ^ BitConverter.ToUInt64(yb, 0)))
                                 .ToArray());
        }

        
        /// <summary>
        /// Maps a single map selection back to the grid by matching the row's Data. Parameters that
        /// are not a ModelVM are logged and ignored.
        /// </summary>
        private void SelectLocationCommandExecute(object parameter)
        {
            var modelVm = parameter as ModelVM;
            if (modelVm == null)
            {
                ServiceLog.Error("SelectLocation: Unsupported location type: {0}", parameter);
                return;
            }
       
            var searchMatch = new WPFSearchMatch(modelVm.Data);
            SetGridSelection(searchMatch, false);
        }
        /// <summary>
        /// Replaces the grid selection with the given items. Any parameter that is not an
        /// IList&lt;object&gt; leaves the selection untouched.
        /// </summary>
        private void SelectMultipleLocationsCommandExecute(object parameter)
        {
            var modelVms = parameter as IList<object>;
            if(modelVms == null)
                return;
            
            ItemsProvider.ClearSelection();
            ItemsProvider.SelectItems(modelVms, true);
        }

        /// <summary>
        /// Adds the go-to entry after the base entries, which include the export entry from
        /// LocationsDataGridVM. The command is created on the first opening and reused after that.
        /// </summary>
        protected override void GridContextMenuIsOpening(MenuEventArgs args)
        {
            base.GridContextMenuIsOpening(args);

            if (_showLocationMainCommand == null)
                _showLocationMainCommand = new ActionCommand(ShowLocationOnMap);

            var modelVm = args.CurrentItem as ModelVM;

            if (modelVm != null)
            {
                var pointData = _locationExtractor.GetLocation(modelVm);

                // Point equality compares X and Y, so only an exact (0,0) hides the entry.
                if (pointData != ZeroPoint)
                    args.MenuItems.Add(new ContextMenuItemVM(Common.Resources.ResourceService.GetString("GoToLocation"), _showLocationMainCommand , null));
            }
        }

        /// <summary>
        /// Acts on SelectedItem rather than the row the menu opened on, and only when that item is
        /// a LocationModelVM; other model types do not fly.
        /// </summary>
        public void ShowLocationOnMap()
        {
            var locationModelVM = SelectedItem as LocationModelVM;

            if (locationModelVM != null)
                FlyToItemRequest.Set(locationModelVM);
        }

        protected override ISelectableItemsProvider GetItemsProvider()
        {
            // Gives the provider a fresh list of the table rows, along with this grid's sort and
            // filter callbacks.
            return new ModelDataProvider(_tableData.Data.Cast<object>().ToList(), SortHandler, FilterItem);
        }

        protected override int GetPageSize()
        {
            return 0;
        }

        /// <summary>
        /// Any property change on the views configuration triggers a re-read, but only of
        /// UseOfflineMaps.
        /// </summary>
        void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsWorkingOffline = ServiceManager.Get<IOfflineMapPackageService>().UseOfflineMaps;
        }


        #endregion

        /// <summary>
        /// The configuration handler is detached only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                ConfigurationSettings.ViewModels.ConfigurationHelper.ViewsConfiguration.PropertyChanged -= Configuration_PropertyChanged;
            }
        }
    }
}
