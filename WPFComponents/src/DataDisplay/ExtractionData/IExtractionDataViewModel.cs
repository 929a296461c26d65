using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Data.Core;
using Data.Files;
using Data.ViewModels;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.DataDisplay.ExtractionData
{
    /// <summary>
    /// ViewModel design pattern - IDeviceInfoViewModel
    /// Is about applying the Model element, to the general UI view. Used for displaying objects which instantiate this interface
    /// </summary>
    public interface IDeviceInfoViewModel
    {
        /// <summary>
        /// Label for one device-information entry.
        /// </summary>
        string Name
        {
            get;
        }

        string Value
        {
            get;
        }

        /// <summary>
        /// True when the entry comes from deleted data, so the view can mark it.
        /// </summary>
        bool Deleted
        {
            get;
        }

        /// <summary>
        /// The metadata field the name and value were taken from.
        /// </summary>
        MetaDataField MetaDataField
        {
            get;
        }
    }

    /// <summary>
    /// ViewModel design pattern - IExtractionDataViewModel
    /// Is about applying the model element, to the general UI view. Used for displaying objects which instantiate this interface
    /// </summary>
    public interface IExtractionDataViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Device information grouped for display; ExtractionData holds flat entries.
        /// </summary>
        ObservableCollection<DeviceInfoGroupViewModel> DeviceInfo
        {
            get;
        }

        ObservableCollection<IDeviceInfoViewModel> ExtractionData
        {
            get;
        }

        ObservableCollection<IModelElementViewModel> Elements
        {
            get;
        }

        /// <summary>
        /// Shares the element view model type with Elements so both lists bind the same way.
        /// </summary>
        ObservableCollection<IModelElementViewModel> DataFiles
        {
            get;
        }

        string DeviceName
        {
            get;
        }

        string DeviceFullName
        {
            get;
        }

        string Name
        {
            get;
        }

        string Path
        {
            get;
        }

        /// <summary>
        /// Read-only sequence, so no change notice is raised when it changes; the view must reread
        /// it after PropertyChanged.
        /// </summary>
        IEnumerable<Image> Images
        {
            get;
        }

        /// <summary>
        /// The string parameter is the path to open.
        /// </summary>
        ActionCommand<string> OpenPathCommand
        {
            get;
        }

        ActionCommand GenerateReportCommand
        {
            get;
        }

        /// <summary>
        /// Checks the extraction; VerifyUfdrCommand covers the report file.
        /// </summary>
        ICommand VerifyCommand
        {
            get;
        }

        ICommand VerifyUfdrCommand
        {
            get;
        }
    }

    /// <summary>
    /// ViewModel design pattern - IModelElementViewModel
    /// Is about applying the model element, to the general UI view. Used for displaying objects which instantiate this interface
    /// </summary>
    public interface IModelElementViewModel
    {
        /// <summary>
        /// Label for one group of elements.
        /// </summary>
        string Caption
        {
            get;
        }

        /// <summary>
        /// Total items in the group; DeletedCount is counted within this total.
        /// </summary>
        int Count
        {
            get;
        }

        int DeletedCount
        {
            get;
        }

        /// <summary>
        /// Presenter that shows this element's data when PresentDataCommand runs.
        /// </summary>
        IViewModel DataPresenter
        {
            get;
        }

        ICommand PresentDataCommand
        {
            get;
        }

        /// <summary>
        /// Lets the view disable PresentDataCommand when there is nothing to show.
        /// </summary>
        bool ContainsData
        {
            get;
        }

        BitmapSource Icon
        {
            get;
        }
    }
}
