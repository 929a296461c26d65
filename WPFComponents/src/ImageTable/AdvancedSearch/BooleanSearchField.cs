using System.Collections.Generic;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Yes/no filter. With no choice made every value passes; a null value never matches a choice.
    /// </summary>
    public class BooleanSearchField : SearchField<bool?>
    {
        private bool? _value;

        public BooleanSearchField(int index, string name, string title)
            : base(index, name, title)
        {
        }

        public bool? Value
        {
            get { return _value; }
            set
            {
                _value = value;
                InvokePropertyChanged(nameof(Value));
                InvokePropertyChanged(nameof(HasValue));
                InvokeRefreshFilter();
            }
        }

        public override bool HasValue
        {
            get { return _value.HasValue; }
        }

        public override List<string> EnteredValues
        {
            get { return null; }
        }

        public override bool Filter(bool? value)
        {
            return !_value.HasValue || value == _value;
        }

        public override void Clear()
        {
            _value = null;
            base.Clear();
        }
    }
}
