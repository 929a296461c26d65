/*
 * Applies startup settings and registers field-link handlers. Initialize reads the memory-range
 * section and turns on highlight preparation in MemoryRange unless DisableHighlights is set. It
 * then registers a TimeStamp handler with FieldDataLinker that shifts each linked timestamp into
 * the data store's time zone.
 */
using System;

using Data.Fields;
using Data.Memory;
using Utils.Types;

using Services.Configuration;


namespace Logic.Services.StartupInitializations
{
    /// <summary>
    /// Configuration object to hold ranges configuration
    /// </summary>
    [ConfigurationSection("MemoryRangeConfiguration")]
    public class MemoryRangeConfiguration: ConfigurationSection
    {
        /// <summary>
        /// Defaults to false, so highlights are prepared unless configuration disables them.
        /// </summary>
        private bool _disableHighlights = false;

        /// <summary>
        /// Configuration parameter defining whether the memory range highlights mechanism is active
        /// </summary>
        [PropertySettings(false)]
        public bool DisableHighlights
        {
            get
            {
                return _disableHighlights;
            }
            set
            {
                // Change notification fires only on a real change; assigning the current value
                // does nothing.
                if (_disableHighlights != value)
                {
                    _disableHighlights = value;
                    OnPropertyChanged();
                }
            }
        }
    }

    /// <summary>
    /// Service to init general services upon product startup
    /// </summary>
    public static class StartupInitializationsService
    {
        public static void Initialize()
        {
            var cfg = ConfigurationService.GetSection<MemoryRangeConfiguration>();
            // The flag is inverted: DisableHighlights true gives PrepareForHighlights false.
            MemoryRange.PrepareForHighlights = !cfg.DisableHighlights;
            InitializeFieldLinks();
        }

        private static void InitializeFieldLinks()
        {
            FieldDataLinker.AddLinkHandler<TimeStamp>(HandleTimeStamp);
        }

        private static void HandleTimeStamp(object o, Data.Store.DataStore ds)
        {
            var ts = o as TimeStamp;
            // Objects other than TimeStamp, and stores with no time zone, are left untouched; the
            // store's daylight-savings flag is passed through to the shift.
            if (ts != null && ds.TimeZoneInfo != null)
            {
                ts.ShiftToTimeZone(ds.TimeZoneInfo, ds.EnableDaylightSavings);
            }
        }


    }


}
