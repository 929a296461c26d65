/*
 * Kinds of mobile card, from Unknown 0 to Generic 5.
 */
namespace Data.Models
{
    public enum MobileCardType
    {
        Unknown,
        Coupon,
        StoreCard,
        EventTicket,
        BoardingPass,
        Generic
    }
}
