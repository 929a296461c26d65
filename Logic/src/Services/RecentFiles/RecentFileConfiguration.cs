/*
 * Configuration section "RecentFiles" holding the recent-file entries and SaveLimit, an integer
 * whose attribute argument is 20.
 */
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Services.Configuration;
using Services.Helpers;

namespace Logic.Services.RecentFiles
{
    [ConfigurationSection("RecentFiles")]
    class RecentFileConfiguration : ConfigurationSection
    {
        private int _saveLimit;

        public RecentFileConfiguration()
        {
            // The collection receives this section as its owner.
            RecentFiles = new ConfigletCollection<RecentFileConfiglet>(this);
        }

        [PropertySettings(20)]
        public int SaveLimit
        {
            get
            {
                return _saveLimit;
            }
            set
            {
                // Change notification is raised only for a different value.
                if (value != _saveLimit)
                {
                    _saveLimit = value;
                    OnPropertyChanged();
                }
            }
        }

        public ConfigletCollection<RecentFileConfiglet> RecentFiles { get; private set; }
    }
}
