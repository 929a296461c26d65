using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Data;
using Logic.Services.CaseInformation;
using ReportBase;
using Services.Configuration;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.ProjectSettingsWindow.ViewModels
{
    /// <summary>
    /// Project settings page for the project's case information (case number, examiner, ...):
    /// one row per field, whose DefaultValue is the value entered. A required field must not be
    /// left empty. Saving writes the values to the project and tells the case information
    /// service.
    /// </summary>
    public class CaseInformationSettingsViewModel : BaseVM, IProjectSettingsViewModel
    {
        private readonly ProjectState _projectState;
        private readonly List<KeyValuePair<AdditionalFieldConfiglet, AdditionalFieldItem>> _fields;
        private ImageSource _icon;

        public CaseInformationSettingsViewModel(ProjectState projectState)
        {
            _projectState = projectState;
            _fields = projectState.CaseInformationFields
                                  .Select(c => new KeyValuePair<AdditionalFieldConfiglet, AdditionalFieldItem>(c, new AdditionalFieldItem(c)))
                                  .ToList();
            Fields = new ObservableCollection<AdditionalFieldItem>(_fields.Select(f => f.Value));
            foreach (var field in Fields)
            {
                field.PropertyChanged += FieldPropertyChanged;
            }
        }

        public ObservableCollection<AdditionalFieldItem> Fields { get; private set; }

        public string Name
        {
            get { return Common.Resources.ResourceService.GetString("CaseInformation"); }
        }

        public ImageSource Icon
        {
            get
            {
                if (_icon == null)
                {
                    try
                    {
                        var image = new System.Windows.Media.Imaging.BitmapImage();
                        image.BeginInit();
                        image.UriSource = new Uri("pack://application:,,,/WPFComponents;component/ConfigurationViews/Images/CaseInformationPage.png");
                        image.EndInit();
                        _icon = image;
                    }
                    catch (Exception) { }
                }
                return _icon;
            }
        }

        public bool IsDirty
        {
            get { return _fields.Any(f => (f.Key.DefaultValue ?? string.Empty) != (f.Value.DefaultValue ?? string.Empty)); }
        }

        public bool IsValid
        {
            get { return _fields.All(f => !f.Value.Required || !string.IsNullOrWhiteSpace(f.Value.DefaultValue)); }
        }

        public void SavePage()
        {
            if (!IsDirty)
            {
                return;
            }

            // The case number last: setting it writes the recent-files entry from the other fields.
            foreach (var field in _fields.OrderBy(f => f.Key.FieldType == AdditionalFieldType.CaseNumber))
            {
                field.Key.DefaultValue = field.Value.DefaultValue;
            }
            CaseInformationService.InvokeProjectCaseInformationChanged(new ProjectStateEventArgs(_projectState));
            OnPropertyChanged("IsDirty");
        }

        private void FieldPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("IsDirty");
            OnPropertyChanged("IsValid");
        }
    }
}
