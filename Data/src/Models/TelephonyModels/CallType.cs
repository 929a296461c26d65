/*
 * Lists call and message kinds; Unknown is zero, so an unset value reads as Unknown; others count
 * up.
 */
namespace Data.Models.TelephonyModels
{
    public enum CallType
    {
        Unknown = 0,
        Incoming,
        Outgoing,
        Missed,
        SentMessages,
        ReceivedMessages,
        Hotlist,
        Conference,
        Rejected,
        Received,
        Dialed,
        ConferenceIn,
        ConferenceOut,
        Transfer
    }
}
