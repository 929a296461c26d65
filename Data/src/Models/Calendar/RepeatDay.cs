using System;

namespace Data.Models.Calendar
{
    /// <summary>
    /// The weekday bits combine, for example Monday | Wednesday = 10. First to Last pick the week
    /// of the month, from bit 128 up.
    /// </summary>
    [Flags]
    public enum RepeatDay
    {
        // Other parts' names for the same days come first: ToString of a flags value gives the
        // last of its names, so each value keeps its own name.
        FirstInMonth = First,
        SecondInMonth = Second,
        ThirdInMonth = Third,
        FourthInMonth = Fourth,
        LastInMonth = Last,
        None = 0,
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64,
        First = 128,
        Second = 256,
        Third = 512,
        Fourth = 1024,
        Last = 2048
    }
}
