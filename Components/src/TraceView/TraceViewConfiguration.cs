/*
 * Holds the "TraceView" configuration section: a line count and a trace level threshold, each
 * raising a property-changed notification only when its value actually changes.
 */
using Services.Configuration;
using Services.Trace;

namespace Components.TraceView
{
    [ConfigurationSection("TraceView")]
    public class TraceViewConfiguration : ConfigurationSection
    {
        private int _lines;
        private TraceLevel _threshold;

        [PropertySettings(5000)]
        public int Lines
        {
            get { return _lines; }
            set
            {
                // Assigning the current value does nothing, so listeners hear only real changes.
                if (value != _lines)
                {
                    _lines = value;
                    OnPropertyChanged();
                }
            }
        }

        [PropertySettings(TraceLevel.Info)]
        public TraceLevel Threshold
        {
            get { return _threshold; }
            set
            {
                if (value != _threshold)
                {
                    _threshold = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
