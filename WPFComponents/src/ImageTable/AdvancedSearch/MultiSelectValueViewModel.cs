using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// One choice of a multi-select search field: the value tested and the text shown for it.
    /// </summary>
    public class MultiSelectValueViewModel<T> : BaseVM
    {
        private bool _isSelected;

        public MultiSelectValueViewModel(T value, string text)
        {
            Value = value;
            Text = text;
        }

        public T Value { get; private set; }

        public string Text { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
