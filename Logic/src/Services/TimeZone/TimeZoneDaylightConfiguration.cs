/*
 * Configuration section holding a collection of daylight-saving configlets. The collection is
 * created in the constructor with this section passed to it, so it is never null afterwards.
 */
using Services.Configuration;

namespace Logic.Services.TimeZone
{
    [ConfigurationSection("TimeZoneDaylightConfiguration")]
    public class TimeZoneDaylightConfiguration : ConfigurationSection
    {
        public TimeZoneDaylightConfiguration()
        {
            DaylightSavings = new ConfigletCollection<TimeZoneDaylightConfiglet>(this);
        }

        public ConfigletCollection<TimeZoneDaylightConfiglet> DaylightSavings { get; private set; }
    }
}
