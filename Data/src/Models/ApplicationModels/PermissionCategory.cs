/*
 * Application permission categories in alphabetical order; values are implicit from zero, so
 * Accounts is 0, Voicemail is 22, and a member added mid-list renumbers the rest.
 */
namespace Data.Models.ApplicationModels
{
    public enum PermissionCategory
    {
        Accounts,
        AppInfo,
        Audio,
        Bluetooth,
        Bookmarks,
        Calendars,
        Camera,
        Contacts,
        CostMoney,
        DeviceAlarms,
        Display,
        Locations,
        Messages,
        Microphone,
        Network,
        PersonalInfo,
        PhoneCalls,
        Photos,
        Reminders,
        SocialInfo,
        Storage,
        UserDictionary,
        Voicemail
    }
}
