using System;
using System.Collections.Generic;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Free-text filter: a value passes when it contains the entered text, ignoring case. An empty
    /// entry passes everything.
    /// </summary>
    public class TextSearchField : SearchField<string>
    {
        private string _value;

        public TextSearchField(int index, string name, string title)
            : base(index, name, title)
        {
        }

        public string Value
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
            get { return !string.IsNullOrEmpty(_value); }
        }

        public override List<string> EnteredValues
        {
            get { return HasValue ? new List<string> { _value } : null; }
        }

        public override bool Filter(string value)
        {
            if (!HasValue)
                return true;

            return value != null && value.IndexOf(_value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public override void Clear()
        {
            _value = null;
            base.Clear();
        }
    }
}
