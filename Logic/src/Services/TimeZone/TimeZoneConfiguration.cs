/*
 * Configuration section with three settings: whether timestamps are shifted, whether daylight
 * savings applies, and the time-zone id. Each setter raises OnPropertyChanged only when the value
 * actually differs, so assigning the current value stays silent.
 */
using Services.Configuration;

namespace Logic.Services.TimeZone
{
    [ConfigurationSection("TimeZoneConfiguration")]
    public class TimeZoneConfiguration: ConfigurationSection
    {
        /// <summary>
        /// Backing fields start at false, false and null until configuration assigns them.
        /// </summary>
        private bool _shiftTimestamps;
        private bool _enableDaylightSavings;
        private string _timeZoneId;

        [PropertySettings]
        public bool ShiftTimestamps
        {
            get
            {
                return _shiftTimestamps;
            }
            set
            {
                if (_shiftTimestamps != value)
                {
                    _shiftTimestamps = value;
                    OnPropertyChanged();
                }
            }
        }
    
        [PropertySettings(true)]
        public bool EnableDaylightSavings
        {
            get
            {
                return _enableDaylightSavings;
            }
            set
            {
                if (_enableDaylightSavings != value)
                {
                    _enableDaylightSavings = value;
                    OnPropertyChanged();
                }
            }
        }

        [PropertySettings]
        public string TimeZoneId
        {
            get
            {
                return _timeZoneId;
            }
            set
            {
                // String != compares by value, so assigning an equal string, or null over null,
                // raises no notification.
                if (_timeZoneId != value)
                {
                    _timeZoneId = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
