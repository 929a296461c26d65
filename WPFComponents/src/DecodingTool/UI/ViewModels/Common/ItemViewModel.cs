using WPFComponents.DecodingTool.UI.ViewModels.Common.Visitors;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common
{
    /// <summary>
    /// A node of the decoding tool's trees and tables: the data source item it shows (Model), its
    /// caption and its selection, activation and expansion state for the views.
    /// </summary>
    public abstract class ItemViewModel<TItem> : ViewModelBase, IItemViewModel
    {
        private TItem _model;
        private string _displayName;
        private bool _isSelected;
        private bool _isActive;
        private bool _isExpanded;

        public TItem Model
        {
            get { return _model; }
            set
            {
                _model = value;
                RaisePropertyChanged("Model");
            }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (_displayName == value)
                    return;
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value)
                    return;
                _isActive = value;
                RaisePropertyChanged("IsActive");
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded == value)
                    return;
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Set when the item's data was changed in the tool, such as a column given a decoding
        /// function.
        /// </summary>
        public bool HasChanged { get; protected set; }

        public abstract void Accept(IItemViewModelVisitor visitor, bool isRecursive = false);
    }
}
