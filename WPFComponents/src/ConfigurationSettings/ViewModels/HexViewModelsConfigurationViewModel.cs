/*
 * Shows the hex viewer's colour settings for phone data types as a configuration page and tracks
 * whether the user has changed anything. Refresh loads the data-view and displayer configuration
 * sections. It then fills a dictionary that maps localized labels to their colour configlets and
 * exposes it through PhoneColorsView. The page is marked dirty when either section raises
 * PropertyChanged or the currently selected configlet changes. SavePage and Cancel act on the
 * sections loaded by the last Refresh, so Refresh must run first.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Common.Resources;
using Components.HexView;
using Services.Configuration;
using WPFComponents.DataDisplay.Hex.HexView;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
    public class HexViewModelsConfigurationViewModel : ConfigurationViewModel
    {
        /// <summary>
        /// Both section fields are set by Refresh from ConfigurationService; Refresh writes the
        /// fields directly, bypassing the property setters below.
        /// </summary>
        private HexDataViewConfiguration _dataviewConfig;
        private HexDataDisplayerConfiguration _displayerConfig;
        private HexColorConfiglet _currentItem;
        private Dictionary<string, HexColorConfiglet> _phoneColors;

        public HexDataViewConfiguration DataViewConfig
        {
            get { return _dataviewConfig; }
            set
            {
                // The new section's own IsDirty flag is copied to the page, so assigning an
                // already modified section marks the page dirty.
                _dataviewConfig = value;
                IsDirty = _dataviewConfig.IsDirty;
                OnPropertyChanged("DataViewConfig");
            }
        }
        public HexDataDisplayerConfiguration DisplayerConfig
        {
            get { return _displayerConfig; }
            set
            {
                _displayerConfig = value;
                IsDirty = _displayerConfig.IsDirty;
                OnPropertyChanged("DisplayerConfig");
            }
        }
        public ICollectionView PhoneColorsView { get; set; }

        private HexColorConfiglet CurrentItem
        {
            // The view wraps a Dictionary, so its items are KeyValuePair entries and the configlet
            // is the Value; with no current item this returns null.
            get { return PhoneColorsView.CurrentItem == null ? null : ((KeyValuePair<string, HexColorConfiglet>)PhoneColorsView.CurrentItem).Value; }
        }

        public override void OnInit()
        {
            ViewName = ResourceService.GetString("ClientConfigurationConfigurationWindowHexViewerModels");
            ViewIcon = "Images/HexColorsPage.png";
        }

        private void PhoneColorsView_CurrentChanged(object sender, System.EventArgs e)
        {
            // Only the current configlet is watched: the handler moves from the old item to the
            // new one, so edits to it mark the page dirty.
            if (_currentItem != null)
            {
                _currentItem.PropertyChanged -= _currentItem_PropertyChanged;
            }
            _currentItem = CurrentItem;
            if (_currentItem != null)
            {
                _currentItem.PropertyChanged += _currentItem_PropertyChanged;
            }
        }

        void _currentItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsDirty = true;
        }

        private void DisplayerConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsDirty = true;
        }

        private void DataviewConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Always returns true; both sections must have been loaded by Refresh or this dereferences
        /// null fields.
        /// </summary>
        public override bool SavePage()
        {
            _dataviewConfig.Save();
            _displayerConfig.Save();
            return true;
        }

        public override void Refresh()
        {
            // Handlers are detached from the previous sections before they are replaced, so old
            // sections stop marking the page dirty after a reload.
            if (_dataviewConfig != null)
            {
                _dataviewConfig.PropertyChanged -= DataviewConfigPropertyChanged;
            }
            if (_displayerConfig != null)
            {
                _displayerConfig.PropertyChanged -= DisplayerConfigPropertyChanged;
            }
            // The dictionary and its view are created once and reused, so bindings to
            // PhoneColorsView keep the same object across refreshes.
            if (_phoneColors == null)
            {
                _phoneColors = new Dictionary<string, HexColorConfiglet>();
                PhoneColorsView = new CollectionView(_phoneColors);
                PhoneColorsView.CurrentChanged += PhoneColorsView_CurrentChanged;
            }
            _dataviewConfig =ConfigurationService.GetSection<HexDataViewConfiguration>();
            _displayerConfig = ConfigurationService.GetSection<HexDataDisplayerConfiguration>();

            var knownModels = _dataviewConfig.KnownModels;
            // The indexer overwrites existing keys, so a repeated Refresh replaces the eleven
            // entries instead of adding duplicates; if two labels were equal, the later entry
            // would win.
            _phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPagePhoneNumber")] = knownModels["PhoneDataTypePhoneNumber"];
            _phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageCallLogDuration")] = knownModels["PhoneDataTypeDuration"];
            _phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactAddress")] = knownModels["PhoneDataTypeAddress"];
            _phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactCompany")] = knownModels["PhoneDataTypeCompany"];
            _phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactEmail")] = knownModels["PhoneDataTypeEmailaddres"];
            _phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactName")] = knownModels["PhoneDataTypeName"];
            _phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactNote")] = knownModels["PhoneDataTypeNote"];
            _phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactWebAddress")] = knownModels["PhoneDataTypeWebaddress"];
            _phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageSMSText")] = knownModels["PhoneDataTypeText"];
            _phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageTimeStamp")] = knownModels["PhoneDataTypeTimestamp"];
            _phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageOther")] = knownModels["PhoneDataTypeOther"];


            PhoneColorsView.Refresh();
            // Called by hand so the current item's PropertyChanged subscription follows the
            // reloaded configlets even if the view's current position did not change.
            PhoneColorsView_CurrentChanged(PhoneColorsView, System.EventArgs.Empty);
            OnPropertyChanged("PhoneColors");

            // Subscriptions are made last, so the loading steps above do not mark the page dirty
            // through these handlers.
            _dataviewConfig.PropertyChanged += DataviewConfigPropertyChanged;
            _displayerConfig.PropertyChanged += DisplayerConfigPropertyChanged;

        }

        public override void Cancel()
        {
            // Reverts both sections; the page's IsDirty flag is left as it is.
            _dataviewConfig.UndoChanges();
            _displayerConfig.UndoChanges();
        }
    }
}
