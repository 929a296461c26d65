using Services.Configuration;

namespace Presentation.DataDisplay.Hex.Jump
{
    [ConfigurationSection("RecentJumps")]
    class JumpConfiguration : ConfigurationSection
    {
        public JumpConfiguration()
        {
            RecentJumps = new ConfigletCollection<RecentJumpConfiglet>(this);
        }

        int _saveLimit;
        [PropertySettings(10)]
        public int SaveLimit
        {
            get { return _saveLimit; }
            set
            {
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
