/*
 * Holds the subject, description and optional start and end of a calendar item; the two strings
 * start empty rather than null.
 */
namespace Parser.Calendar
{
    using System;
    using System.Linq.Expressions;

    public class CalendarBase
    {
        public CalendarBase()
        {
            Subject = String.Empty;
            Description = String.Empty;
        }

        public string Subject { get; set; }
        public string Description { get; set; }

        public DateTime? EventEnd { get; set; }
        public DateTime? EventStart { get; set; }
    }
}
