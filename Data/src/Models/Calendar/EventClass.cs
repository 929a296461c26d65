/*
 * Calendar event classes; Public is an alias with the same value as Normal, 0.
 */
namespace Data.Models.Calendar
{
    public enum EventClass
    {
        Normal = 0,
        Personal = 1,
        Private = 2,
        Confidential = 3,
        Public = Normal
    }
}
