/*
 * Configuration page model for hex-view colours. It loads the hex data-view and displayer sections
 * and exposes eleven phone data-type colour settings, each keyed by a localized label, through a
 * CollectionView. It tracks dirty state by subscribing to PropertyChanged on both sections and on
 * the currently selected colour setting. Refresh must run before SavePage or Cancel, because it
 * creates the view on its first call and loads the sections that those methods save or undo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Common.Resources;
using Components.HexView;
using Presentation.DataDisplay.Hex.HexView;
using Services.Configuration;

namespace Presentation.ConfigurationSettings.ViewModels
{
	public class HexViewModelsConfigurationViewModel : ConfigurationViewModel
	{
		/// <summary>
		/// Refresh loads both sections, and SavePage and Cancel dereference them, so Refresh has to
		/// run first.
		/// </summary>
		private HexDataViewConfiguration _dataviewConfig;
		private HexDataDisplayerConfiguration _displayerConfig;
	    /// <summary>
	    /// Holds the colour setting whose PropertyChanged is currently hooked, so the handler can
	    /// be removed when the selection moves.
	    /// </summary>
	    private HexColorConfiglet _currentItem;

		/// <summary>
		/// Maps localized labels to colour settings. It is created once in Refresh and then reused,
		/// so PhoneColorsView keeps the same source while later refreshes overwrite entries under
		/// the same keys.
		/// </summary>
		private Dictionary<string, HexColorConfiglet> _phoneColors;
	    public ICollectionView PhoneColorsView { get; set; }

		public HexDataViewConfiguration DataViewConfig
		{
			get
			{
				return _dataviewConfig;
			}
			set
			{
				_dataviewConfig = value;
				// Dirty state is copied from the assigned section rather than forced to true, and
				// no change handler is attached here; only Refresh attaches those.
				IsDirty = _dataviewConfig.IsDirty;
				OnPropertyChanged("DataViewConfig");
			}
		}

		public HexDataDisplayerConfiguration DisplayerConfig
		{
			get
			{
				return _displayerConfig;
			}
			set
			{
				_displayerConfig = value;
				IsDirty = _displayerConfig.IsDirty;
				OnPropertyChanged("DisplayerConfig");
			}
		}

        private HexColorConfiglet CurrentItem
        {
            get
            {
                // The view iterates the dictionary, so its current item is a KeyValuePair and the
                // setting is its Value; null means nothing is selected.
                if (PhoneColorsView.CurrentItem != null)
                    return ((KeyValuePair<string, HexColorConfiglet>) PhoneColorsView.CurrentItem).Value;
              
                return null;
            }
        }

	    public override void OnInit()
		{
			ViewName = ResourceService.GetString("ClientConfigurationConfigurationWindowHexViewerModels");
			ViewIcon = "Images/HexColorsPage.png";
		}

        private void PhoneColorsView_CurrentChanged(object sender, EventArgs e)
        {
            // Unhooking the old selection before hooking the new one stops edits to a previously
            // selected setting from marking the page dirty, and keeps handlers from piling up on
            // repeated selection.
            if (_currentItem != null)
                _currentItem.PropertyChanged -= _currentItem_PropertyChanged;
            _currentItem = CurrentItem;
            if (_currentItem != null)
                _currentItem.PropertyChanged += _currentItem_PropertyChanged;
        }

        private void _currentItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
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

		public override bool SavePage()
		{
			_dataviewConfig.Save();
			_displayerConfig.Save();
			return true;
		}

		public override void Refresh()
		{
			// Detaching from the previous sections before replacing them means a repeated Refresh
			// leaves no handlers on stale objects.
			if (_dataviewConfig != null)
				_dataviewConfig.PropertyChanged -= new PropertyChangedEventHandler(DataviewConfigPropertyChanged);
			if (_displayerConfig != null)
				_displayerConfig.PropertyChanged -= new PropertyChangedEventHandler(DisplayerConfigPropertyChanged);

			if (_phoneColors == null)
			{
				_phoneColors = new Dictionary<string, HexColorConfiglet>();
			    PhoneColorsView = new CollectionView(_phoneColors);
			    PhoneColorsView.CurrentChanged += PhoneColorsView_CurrentChanged;
			}
			_dataviewConfig = ConfigurationService.GetSection<HexDataViewConfiguration>();
			_displayerConfig = ConfigurationService.GetSection<HexDataDisplayerConfiguration>();

			var config = _dataviewConfig.KnownModels;
			// Each label comes from resources and each value from KnownModels. 'as' stores null
			// when an entry is not a HexColorConfiglet, and two labels with the same text share
			// one slot, with the later assignment winning.
			_phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPagePhoneNumber")] = config["PhoneDataTypePhoneNumber"] as HexColorConfiglet;
			_phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageCallLogDuration")] = config["PhoneDataTypeDuration"] as HexColorConfiglet;
			_phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactAddress")] = config["PhoneDataTypeAddress"] as HexColorConfiglet;
			_phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactCompany")] = config["PhoneDataTypeCompany"] as HexColorConfiglet;
			_phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactEmail")] = config["PhoneDataTypeEmailaddres"] as HexColorConfiglet;
			_phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactName")] = config["PhoneDataTypeName"] as HexColorConfiglet;
			_phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactNote")] = config["PhoneDataTypeNote"] as HexColorConfiglet;
			_phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageContactWebAddress")] = config["PhoneDataTypeWebaddress"] as HexColorConfiglet;
			_phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageSMSText")] = config["PhoneDataTypeText"] as HexColorConfiglet;
			_phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageTimeStamp")] = config["PhoneDataTypeTimestamp"] as HexColorConfiglet;
			_phoneColors[ResourceService.GetString("ClientConfigurationHexViewConfigurationPageOther")] = config["PhoneDataTypeOther"] as HexColorConfiglet;

			OnPropertyChanged("PhoneColors");
			_dataviewConfig.PropertyChanged += new PropertyChangedEventHandler(DataviewConfigPropertyChanged);
			_displayerConfig.PropertyChanged += new PropertyChangedEventHandler(DisplayerConfigPropertyChanged);
		}

		public override void Cancel()
		{
			_dataviewConfig.UndoChanges();
			_displayerConfig.UndoChanges();
		}
	}
}
