/*
 * Styles a cell when its date falls in a chosen period measured from the current clock. Apply
 * hands the AppliesTo result to ApplyStyle. AppliesTo switches on TimePeriod, and FirstDay aligns
 * dates to their Sunday for the week cases. TimePeriod is read and written as the timePeriod
 * attribute with Today as the default, and its setter raises a change notification.
 */
using System;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    public class TimePeriodFormattingRule : StandardConditionalFormattingRule
    {
        TimePeriod timePeriod;

        internal override ConditionalFormattingType Type
        {
            get { return ConditionalFormattingType.TimePeriod; }
        }

        internal override bool Apply(Cell cell)
        {
            return ApplyStyle(cell, AppliesTo(cell));
        }
        
        protected override void ReadInner2(ReadContext context)
        {
            // A missing attribute yields Today, the same default WriteInner2 passes.
            TimePeriod = context.GetOptionalEnum<TimePeriod>("timePeriod", Office.Spreadsheet.TimePeriod.Today);
        }

        internal override void WriteInner2(WriteContext context)
        {
            context.SetOptionalEnum("timePeriod", TimePeriod, Office.Spreadsheet.TimePeriod.Today);
        }

        public TimePeriod TimePeriod
        {
            get { return timePeriod; }
            set
            {
                timePeriod = value;
                NotifyPropertyChanged("TimePeriod");
            }
        }

        private bool AppliesTo(Cell cell)
        {
            DateTime? value = cell.DateValue;
            // Cells without a date value never match any period.
            if (value == null)
                return false;

            DateTime dt = (DateTime) value;
                    
            switch (TimePeriod)
            {
				case TimePeriod.Last7Days:
	                // Days truncates toward zero, so 6 days 23 hours ago gives 6 and matches,
	                // while 7 days 1 hour ago gives 7 and does not. A moment later today gives 0.
	                // Tomorrow at 01:00, seen at 23:00, also gives 0, so the date check is what
	                // excludes it.
	                int days = -(dt - DateTime.Now).Days;
	                return days < 7 && days >= 0 && dt.Date <= DateTime.Today;
	                
				case TimePeriod.Today:
					return dt.Date.Equals(DateTime.Today); 
				
				case TimePeriod.Yesterday:
					return dt.Date.Equals(DateTime.Today.AddDays(-1.0));
				
				case TimePeriod.Tomorrow:
					return dt.Date.Equals(DateTime.Today.AddDays(+1.0));
				
				case TimePeriod.ThisMonth:
					DateTime thisMonth = DateTime.Now;
					// Year is compared too, so the same month in another year does not match.
					return thisMonth.Month == dt.Month && thisMonth.Year == dt.Year;
				
				case TimePeriod.LastMonth:
						// AddMonths wraps the year, so in January this compares against December
						// of the previous year.
						DateTime lastMonth = DateTime.Now.AddMonths(-1);
						return lastMonth.Month == dt.Month && lastMonth.Year == dt.Year;
						
				case TimePeriod.NextMonth:
						DateTime nextMonth = DateTime.Now.AddMonths(+1);
						return nextMonth.Month == dt.Month && nextMonth.Year == dt.Year;
						
				case TimePeriod.ThisWeek:
						DateTime thisWeek = DateTime.Today;
						DateTime first = FirstDay(thisWeek);
						DateTime dtFirst = FirstDay(dt);
						// Two dates fall in the same week exactly when their Sundays are equal.
						return first == dtFirst;

				case TimePeriod.LastWeek:
						DateTime thisWeek2 = DateTime.Today;
						DateTime first2 = FirstDay(thisWeek2);
						// The previous week's Sunday is seven days before this week's Sunday.
						DateTime lastweek2 = first2.AddDays(-7.0);
						DateTime dtFirst2 = FirstDay(dt);
						return lastweek2 == dtFirst2;

				case TimePeriod.NextWeek:
						DateTime nextWeek2 = DateTime.Today;
						DateTime first3 = FirstDay(nextWeek2);
						DateTime nextWeek3 = first3.AddDays(7.0);
						DateTime dtFirst3 = FirstDay(dt);
						return nextWeek3 == dtFirst3;

				default:
                    // Any period not listed above throws instead of silently not matching.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// DayOfWeek counts Sunday as 0, so a Wednesday (3) steps back 3 days. The time of day is
        /// dropped.
        /// </summary>
        private static DateTime FirstDay(DateTime thisWeek)
        {
            int i = (int) thisWeek.DayOfWeek;
            // A Tuesday on the 1st of a month (DayOfWeek 2) steps back into the previous month.
            return thisWeek.Date.AddDays(- i);
        }
    }
}
