using System;
using System.Collections.Generic;
using System.Linq;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Filters rows by their attachment file names: With keeps rows that have attachments, Without
    /// rows that have none. Entered text further requires an attachment name containing it,
    /// ignoring case.
    /// </summary>
    public class AttachmentsSearchField : SearchField<IEnumerable<string>>
    {
        private AttachmentsSearchMode _mode;
        private string _value;

        public AttachmentsSearchField(int index, string name, string title)
            : base(index, name, title)
        {
        }

        public AttachmentsSearchMode Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                InvokePropertyChanged(nameof(Mode));
                InvokePropertyChanged(nameof(HasValue));
                InvokeRefreshFilter();
            }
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
            get { return _mode != AttachmentsSearchMode.All || !string.IsNullOrEmpty(_value); }
        }

        public override List<string> EnteredValues
        {
            get { return string.IsNullOrEmpty(_value) ? null : new List<string> { _value }; }
        }

        public override bool Filter(IEnumerable<string> fileNames)
        {
            var names = fileNames == null ? new List<string>() : fileNames.ToList();

            if (_mode == AttachmentsSearchMode.With && names.Count == 0)
                return false;
            if (_mode == AttachmentsSearchMode.Without)
                return names.Count == 0;
            if (string.IsNullOrEmpty(_value))
                return true;

            return names.Any(n => n != null && n.IndexOf(_value, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public override void Clear()
        {
            _mode = AttachmentsSearchMode.All;
            _value = null;
            base.Clear();
        }
    }
}
