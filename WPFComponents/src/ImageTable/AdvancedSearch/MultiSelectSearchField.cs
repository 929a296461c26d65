using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Utils.Collections;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Filter over a fixed list of choices. Nothing selected lets every value pass; otherwise a
    /// value passes when it equals one of the selected choices.
    /// </summary>
    public class MultiSelectSearchField<T> : SearchField<T>
    {
        public MultiSelectSearchField(int index, string name, string title)
            : base(index, name, title)
        {
            Values = new ObservableList<MultiSelectValueViewModel<T>>();
            Values.CollectionChanged += ValuesCollectionChanged;
        }

        public ObservableList<MultiSelectValueViewModel<T>> Values { get; private set; }

        public IEnumerable<MultiSelectValueViewModel<T>> SelectedValues
        {
            get { return Values.Where(v => v.IsSelected); }
        }

        public override bool HasValue
        {
            get { return Values.Any(v => v.IsSelected); }
        }

        public override List<string> EnteredValues
        {
            get { return HasValue ? SelectedValues.Select(v => v.Text).ToList() : null; }
        }

        public override bool Filter(T value)
        {
            if (!HasValue)
                return true;

            return SelectedValues.Any(v => EqualityComparer<T>.Default.Equals(v.Value, value));
        }

        /// <summary>
        /// Unselects every choice without a refresh per choice; base.Clear refreshes once.
        /// </summary>
        public override void Clear()
        {
            foreach (var value in Values)
            {
                value.PropertyChanged -= ValuePropertyChanged;
                value.IsSelected = false;
                value.PropertyChanged += ValuePropertyChanged;
            }
            base.Clear();
        }

        private void ValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (MultiSelectValueViewModel<T> value in e.OldItems)
                    value.PropertyChanged -= ValuePropertyChanged;
            }
            if (e.NewItems != null)
            {
                foreach (MultiSelectValueViewModel<T> value in e.NewItems)
                    value.PropertyChanged += ValuePropertyChanged;
            }
        }

        private void ValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvokePropertyChanged(nameof(HasValue));
            InvokeRefreshFilter();
        }
    }
}
