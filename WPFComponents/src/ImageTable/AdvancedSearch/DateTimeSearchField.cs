/*
 * Holds an optional From/To date range that filters DateTimeOffset values for one advanced search
 * field. Setting either bound raises change notifications for that bound and for HasValue, then
 * asks the base to refresh the filter. Clear resets both bounds and then hands over to the base
 * Clear.
 */
using System;
using System.Collections.Generic;
using WPFComponents.Utils;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class DateTimeSearchField : SearchField<DateTimeOffset>
    {
        DateTime? _from;
        public DateTime? From
        {
            get { return _from; }
            set
            {
                _from = value;
                InvokePropertyChanged("From");
                InvokePropertyChanged("HasValue");
                InvokeRefreshFilter();
            }
        }
        DateTime? _to;
        public DateTime? To
        {
            get { return _to; }
            set
            {
                _to = value;
                InvokePropertyChanged("To");
                InvokePropertyChanged("HasValue");
                InvokeRefreshFilter();
            }
        }

        public DateTimeSearchField(int index, string name, string title)
            : base(index, name, title)
        {
            
        }

        public override bool HasValue
        {
            get { return From != null || To != null; }
        }

        public override bool Filter(DateTimeOffset dateTimeOffset)
        {
            // Both bounds are exclusive. With From at midnight on some day, a value at exactly
            // that midnight is rejected, and a value equal to To is rejected too. Each DateTime
            // bound is converted to a DateTimeOffset before the comparison.
            if (From != null && dateTimeOffset <= From)
                return false;
            if (To != null)
                return dateTimeOffset < To;
            return true;
        }

        public override List<String> EnteredValues
        {
            get { return null; }
        }

        public override void Clear()
        {
            // The backing fields are written directly, so no From, To or HasValue notification and
            // no filter refresh come from these two lines.
            _from = null;
            _to = null;
            base.Clear();
        }
    }
}
