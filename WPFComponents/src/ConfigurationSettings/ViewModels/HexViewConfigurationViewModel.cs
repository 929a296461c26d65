/*
 * Configuration page for the hex viewer that edits two sections, data view and displayer, taken
 * from ConfigurationService. Refresh must run before the other members use the sections: it loads
 * fresh sections and moves the PropertyChanged handlers onto them, so any later change marks the
 * page dirty. OnInit sets the page name and icon and creates the font command once. The command
 * opens a font dialog seeded with the data view font. SavePage saves both sections and then the
 * base page, and Cancel undoes the changes in both sections.
 */
using System;
using Common.Resources;
using WPFComponents.DataDisplay.Hex.HexView;
using Services.Configuration;
using Components.HexView;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Input;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
    public class HexViewConfigurationViewModel : ConfigurationViewModel
    {
        private HexDataViewConfiguration _dataviewConfig;
        private HexDataDisplayerConfiguration _displayerConfig;
        private GetFontCommand _setFontCommand;

        /// <summary>
        /// This is null until OnInit has run.
        /// </summary>
        public GetFontCommand SetFontCommand { get { return _setFontCommand; } }

        public HexDataViewConfiguration DataviewConfig
        {
            get { return _dataviewConfig; }
            set
            {
                _dataviewConfig = value;
                // Assigning a section copies that section's own dirty flag. It does not move the
                // PropertyChanged subscription made in Refresh.
                this.IsDirty = _dataviewConfig.IsDirty;
                OnPropertyChanged("DataviewConfig");
            }
        }

        public HexDataDisplayerConfiguration DisplayerConfiguration
        {
            get { return _displayerConfig; }
            set
            {
                _displayerConfig = value;
                IsDirty = _displayerConfig.IsDirty;
                OnPropertyChanged("DisplayerConfiguration");
            }
        }

        public override void OnInit()
        {
            ViewName = ResourceService.GetString("ClientConfigurationConfigurationWindowHexViewer");
            ViewIcon = "Images/HexPage.png";
            // The check keeps the same command instance across repeated OnInit calls.
            if (_setFontCommand == null)
            {
                _setFontCommand = new GetFontCommand(this);
            }
        }

        public class GetFontCommand : ICommand
        {
            private HexViewConfigurationViewModel _viewModel;

            public GetFontCommand(HexViewConfigurationViewModel viewModel)
            {
                _viewModel = viewModel;
            }

            public bool CanExecute(object parameter)
            {
                // Always executable, and CanExecuteChanged is never raised here.
                return true;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                _viewModel.SetNewFont();
            }
        }

        public override void Refresh()
        {
            // Unhooking the old sections first stops a replaced section from still marking this
            // page dirty.
            if(_dataviewConfig != null)
            {
                _dataviewConfig.PropertyChanged -= DataviewConfigPropertyChanged;
            }
            if (_displayerConfig != null)
            {
                _displayerConfig.PropertyChanged -= DisplayerConfigPropertyChanged;
            }

            _dataviewConfig = ConfigurationService.GetSection<HexDataViewConfiguration>();
            _displayerConfig = ConfigurationService.GetSection<HexDataDisplayerConfiguration>();

            _dataviewConfig.PropertyChanged += DataviewConfigPropertyChanged;
            _displayerConfig.PropertyChanged += DisplayerConfigPropertyChanged;
        }

        private void DisplayerConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsDirty = true;
        }

        private void DataviewConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsDirty = true;
        }

        public void SetNewFont()
        {
            FontDialog fontDialog = new FontDialog
            {
                Font = _dataviewConfig.Font,
            };

            // Closing the dialog without OK leaves the font unchanged.
            if (fontDialog.ShowDialog() == DialogResult.OK)
                _dataviewConfig.Font = fontDialog.Font;
        }

        public override bool SavePage()
        {
            _dataviewConfig.Save();
            _displayerConfig.Save();
            // Returns true whatever the base returns.
            base.SavePage();
            return true;
        }

        public override void Cancel()
        {
            // The data view section is reached through the property and the displayer through its
            // field; both are the sections loaded by Refresh.
            DataviewConfig.UndoChanges();
            _displayerConfig.UndoChanges();
        }
    }
}
