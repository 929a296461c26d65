/*
 * Configuration section named RecentJumps that holds the jump box's most-recent-first list and the
 * SaveLimit capping its length.
 */
using Services.Configuration;

namespace WPFComponents.DataDisplay.Hex.Jump
{
    [ConfigurationSection("RecentJumps")]
    internal class JumpConfiguration : ConfigurationSection
    {
        private int _saveLimit;

        public JumpConfiguration()
        {
            // The collection is created with this section passed in as its owner.
            RecentJumps = new ConfigletCollection<RecentJumpConfiglet>(this);
        }

        [PropertySettings(10)]
        public int SaveLimit
        {
            get { return _saveLimit; }
            set
            {
                // A change notification is raised only when the limit actually changes.
                if (value != _saveLimit)
                {
                    _saveLimit = value;
                    OnPropertyChanged();
                }
            }
        }

        public ConfigletCollection<RecentJumpConfiglet> RecentJumps { get; private set; }
    }
}
