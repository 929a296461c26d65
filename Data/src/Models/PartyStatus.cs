/*
 * Party status: Unknown (0, the default), Sent or Unsent.
 */
namespace Data.Models
{
    public enum PartyStatus
    {
        Unknown,
        Sent,
        Unsent
    }
}
