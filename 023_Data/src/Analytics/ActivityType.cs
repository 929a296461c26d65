using Data.Fields;
using Data.Models;
using Data.Models.EmailModels;

namespace Data.Analytics
{
    /// <summary>
    /// Messaging applications tracked by analytics.
    /// </summary>
    public enum ActivityType
    {
        WhatsApp,
        Skype,
        BlackBerryMessenger
    }
}
