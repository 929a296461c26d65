using System.ComponentModel;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// One choice of a multi-select search field: the value tested and the text shown for it.
    /// </summary>
    public class MultiSelectValueViewModel<T> : INotifyPropertyChanged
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
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override string ToString()
        {
            return Text;
        }
    }
}
