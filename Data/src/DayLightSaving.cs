using System;
using System.ComponentModel;

namespace Data
{
    /// <summary>
    /// The daylight-saving period of one year in one time zone, as set here and as the time-zone
    /// database has it. Hours are whole hours of the day the period starts and ends at.
    /// </summary>
    public class DayLightSaving : INotifyPropertyChanged
    {
        private readonly DateTime? _initialStart;
        private readonly DateTime? _initialEnd;
        private DateTime? _startDate;
        private DateTime? _endDate;

        public DayLightSaving(string zoneId, int year, DateTime? startDate, DateTime? endDate, DateTime? originalStartDate, DateTime? originalEndDate)
        {
            ZoneId = zoneId;
            Year = year;
            _startDate = _initialStart = startDate;
            _endDate = _initialEnd = endDate;
            OriginalStartDate = originalStartDate;
            OriginalEndDate = originalEndDate;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ZoneId { get; private set; }

        public int Year { get; private set; }

        public DateTime? OriginalStartDate { get; private set; }

        public DateTime? OriginalEndDate { get; private set; }

        public DateTime? StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                OnChanged("StartDate");
            }
        }

        public DateTime? EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                OnChanged("EndDate");
            }
        }

        /// <summary>
        /// The hour the period starts at; setting it moves StartDate to that hour of its day.
        /// </summary>
        public int StartHour
        {
            get { return _startDate.HasValue ? _startDate.Value.Hour : 0; }
            set
            {
                if (_startDate.HasValue)
                    StartDate = _startDate.Value.Date.AddHours(value);
            }
        }

        public int EndHour
        {
            get { return _endDate.HasValue ? _endDate.Value.Hour : 0; }
            set
            {
                if (_endDate.HasValue)
                    EndDate = _endDate.Value.Date.AddHours(value);
            }
        }

        /// <summary>
        /// The period differs from the one it was made with.
        /// </summary>
        public bool IsDirty
        {
            get { return _startDate != _initialStart || _endDate != _initialEnd; }
        }

        /// <summary>
        /// The period is the time-zone database's.
        /// </summary>
        public bool IsOriginally
        {
            get { return _startDate == OriginalStartDate && _endDate == OriginalEndDate; }
        }

        /// <summary>
        /// Set when the period was put back to the database's, so that the saved change goes.
        /// </summary>
        public bool WasResetFromOriginal { get; set; }

        /// <summary>
        /// Start and end fall on the same day, or the end comes first: the period overlaps itself.
        /// </summary>
        public bool IsDuplicate
        {
            get { return _startDate.HasValue && _endDate.HasValue && _startDate.Value.Date >= _endDate.Value.Date; }
        }

        private void OnChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler == null)
                return;
            foreach (var name in new[] { propertyName, "StartHour", "EndHour", "IsDirty", "IsOriginally", "IsDuplicate" })
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
