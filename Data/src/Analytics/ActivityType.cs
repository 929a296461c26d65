using Data.Fields;
using Data.Models;

namespace Data.Analytics
{
    /// <summary>
    /// Messaging applications tracked by analytics.
    /// </summary>
    public enum ActivityType
    {
        // Other parts' names for the same members stand among them, placed so that ToString
        // still gives each value its own name.
        Whatsapp = WhatsApp,
        WhatsApp = 0,
        Skype,
        BlackBerryMessenger,
        BlackBerry = BlackBerryMessenger,
        BB = BlackBerryMessenger,
        ThirdParty = Skype,
        Messenger_BB = BlackBerryMessenger,
        Bbm = BlackBerryMessenger
    }
}
