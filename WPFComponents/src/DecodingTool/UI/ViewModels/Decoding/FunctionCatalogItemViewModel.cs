/*
 * Wraps one expression descriptor for display in the function catalog. The text properties read
 * straight through to the descriptor. IsSelected and IsMatch hold view state and raise change
 * notification only when their value actually changes.
 */
using Microsoft.Practices.Prism.ViewModel;
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;

namespace WPFComponents.DecodingTool.UI.ViewModels.Decoding
{
    public class FunctionCatalogItemViewModel : NotificationObject
    {
        private readonly IExpressionDescriptor _descriptor;
        private bool _isSelected;
        private bool _isMatch;

        /// <summary>
        /// descriptor must be non-null, because every text property reads through it.
        /// </summary>
        public FunctionCatalogItemViewModel(IExpressionDescriptor descriptor)
        {
            _descriptor = descriptor;
        }

        public string DisplayName
        {
            get { return Descriptor.DisplayName; }
        }

        public string CategoryName
        {
            get { return Descriptor.Category; }
        }

        public string Description
        {
            get { return Descriptor.Description; }
        }

        public string Summary
        {
            get { return Descriptor.Summary; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (Equals(_isSelected, value)) return;
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Nothing in this class sets IsMatch, so its value is owned by whichever code filters the
        /// catalog.
        /// </summary>
        public bool IsMatch
        {
            get { return _isMatch; }
            set
            {
                if (Equals(_isMatch, value)) return;
                _isMatch = value;
                RaisePropertyChanged(() => IsMatch);
            }
        }

        public IExpressionDescriptor Descriptor
        {
            get { return _descriptor; }
        }
    }
}
