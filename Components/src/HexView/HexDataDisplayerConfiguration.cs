/*
 * Holds the hex data display setting in the "HexDataDisplay" configuration section, and raises a
 * change notification when InfoBase is set to a different value.
 */
using Services.Configuration;

namespace Components.HexView
{
    [ConfigurationSection("HexDataDisplay")]
	public class HexDataDisplayerConfiguration : ConfigurationSection
    {
        HexInfoBase _infoBase;

		[PropertySettings(HexInfoBase.Hex)]
        public HexInfoBase InfoBase
        {
            get
            {
                return _infoBase;
            }
            set
            {
                // Setting the same value again raises no OnPropertyChanged notification.
                if (value != _infoBase)
                {
                    _infoBase = value;
					OnPropertyChanged();
                }
            }
        }
    }
}
