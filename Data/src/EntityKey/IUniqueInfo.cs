/*
 * Declares key-based identity for items and the list of model kinds. Implementers return their
 * EntityKey and compare themselves against a given key rather than against another object.
 */
namespace Data.EntityKey
{
    public interface IUniqueInfo
    {
        EntityKey GetEntityKey();
        bool EqualsByKey(EntityKey key);
    }

    /// <summary>
    /// Members take implicit values from zero in declared order, so Unknown is 0 and inserting a
    /// member shifts every later value.
    /// </summary>
    public enum ModelType
    {
        Unknown,
        ApplicationUsage,
        Attachment,
        CarvedString,
        Chat,
        Contact,
        ContactEntry,
        ContactPhoto,
        Coordinate,
        DictionaryWord,
        HexBookmark,
        Journey,
        Map,
        MobileCard,
        Organization,
        Party,
        Password,
        RegressionNode,
        SIMData,
        StreetAddress,
        TimeLineModel,
        TimeStampEntry,
        UserAccount,
        BluetoothDevice,
        CalendarEntry,
        Call,
        Cookie,
        Email,
        EmailAddress,
        InstalledApplication,
        InstantMessage,
        IPConnection,
        Location,
        LogEntry,
        MMS,
        Note,
        PhoneNumber,
        PoweringEvent,
        ProfilePicture,
        SearchedItem,
        SharedFile,
        SMS,
        UserID,
        VisitedPage,
        Voicemail,
        WebAddress,
        WebBookmark,
        WirelessNetwork
    }
}
