/*
 * View model for a thumbnail grid of data-file items. Enter and double-click raise ItemChosen
 * events, and Space toggles exclusion through the report service's exclusion manager. The
 * thumbnail size starts at 100 and is replaced by the ThumbnailSize app setting when that parses
 * as a double. On dispose the size is written back to the executable's config file, so the last
 * size chosen is read again next time.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Logic.Services.Media;
using Logic.Services.Reports;
using Microsoft.Practices.Prism.ViewModel;
using WPFComponents.ModelViewers.WpfDataGrid;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.WPFGrid;
using Zalvetor.Common.Services.Infrastructure;

namespace WPFComponents.ViewModels
{
    public class ThumbnailViewModel : DataFileDataGridVM
    {
        #region Fields

        private readonly ExclusionManager _exclusionManager;
        private double _imageSize;

        #endregion

        public event EventHandler<ItemChosenEventArgs> ItemChosen;

        public ThumbnailViewModel()
        {
            _exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;
            ImageSize = 100;

            double imageSize;
            // If the key is missing or is not a number in the current culture, TryParse fails and
            // the size stays at 100.
            string imageSizeString = ConfigurationManager.AppSettings["ThumbnailSize"];
            if (double.TryParse(imageSizeString, out imageSize))
            {
                ImageSize = imageSize;
            }
        }

        #region Commands
        public ICommand ItemDoubleClickCommand { get; set; }
        public ICommand KeyDownCommand { get; set; }
        #endregion

        public double ImageSize
        {
            get { return _imageSize; }
            set
            {
                if (!Equals(_imageSize, value))
                {
                    _imageSize = value;
                    OnPropertyChanged("ImageSize");
                }
            }
        }

        #region Private methods

        /// <summary>
        /// Adds the double-click and key commands on top of the commands the base class creates.
        /// </summary>
        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            ItemDoubleClickCommand = new ActionCommand<ItemEventArgs>(ItemDoubleClickCommand_Executed);
            KeyDownCommand = new ActionCommand<KeyEventArgs>(OnListKeyUp_Executed);
        }

        /// <summary>
        /// Does nothing when no item is selected. Enter raises ItemChosen once per selected item,
        /// and Space toggles each selected item's exclusion; both mark the key as handled. Any
        /// other key is left unhandled and makes the selected item the view's current item.
        /// </summary>
        private void OnListKeyUp_Executed(KeyEventArgs e)
        {
            if (SelectedItems.Count == 0)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Enter:
                    // support multiselection transfer
                    foreach (object item in SelectedItems)
                    {
                        OnItemChosen(item);
                    }
                    e.Handled = true;
                    return;

                case Key.Space:
                    if (SelectedItems != null)
                    {
                        foreach (object item in SelectedItems)
                        {
                            _exclusionManager.ToggleExcluded(item);
                        }                        
                    }

                    e.Handled = true;
                    return;

                default:
                    VirtualDataView.CurrentItem = SelectedItem;
                    return;
            }
        }

        #endregion

        #region Event Handlers (Subscription Methods)

        private void ItemDoubleClickCommand_Executed(ItemEventArgs args)
        {
            OnItemChosen(args.Item);
        }

        #endregion

        /// <summary>
        /// Raises ItemChosen for the given item; when nothing is subscribed, nothing happens.
        /// </summary>
        public void OnItemChosen(object item)
        {
            if (ItemChosen != null)
            {
                ItemChosen(this, new ItemChosenEventArgs(item));
            }
        }

        public override void Initialize(object param)
        {
            base.Initialize(param);

            // The image filter format option is shown only when no item's node is carved. Cast
            // throws if any row is not a DataFileItem.
            ShowImageFilterFormat = !_tableData.Data.Cast<DataFileItem>().Any(df => df.Node.IsCarved);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Saves the size to the config file and refreshes the in-memory settings.
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Remove followed by Add replaces any stored value. RefreshSection makes later
                // ConfigurationManager.AppSettings reads load the saved size instead of the cached
                // one.
                config.AppSettings.Settings.Remove("ThumbnailSize");
                config.AppSettings.Settings.Add("ThumbnailSize", ImageSize.ToString());
                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
            }
        }
    }
}
