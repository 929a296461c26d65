using System.Collections.Generic;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Filters rows by whether they carry a location. The grid passes With for a row that has one
    /// and Without for a row that has none; the All mode lets both pass.
    /// </summary>
    public class LocationsSearchField : SearchField<LocationsSearchMode>
    {
        private LocationsSearchMode _mode;

        public LocationsSearchField(int index, string name, string title)
            : base(index, name, title)
        {
        }

        public LocationsSearchMode Mode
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

        public override bool HasValue
        {
            get { return _mode != LocationsSearchMode.All; }
        }

        public override List<string> EnteredValues
        {
            get { return null; }
        }

        public override bool Filter(LocationsSearchMode rowMode)
        {
            return _mode == LocationsSearchMode.All || _mode == rowMode;
        }

        public override void Clear()
        {
            _mode = LocationsSearchMode.All;
            base.Clear();
        }
    }
}
