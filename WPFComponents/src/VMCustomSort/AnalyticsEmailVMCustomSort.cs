/*
 * Compares two email analytics rows by the column name in Column and returns negative, zero or
 * positive. The Account and Email text columns use culture-sensitive string.Compare. The
 * message-count columns use numeric CompareTo. The two flags put false before true, and Index puts
 * the lower value first. A column name not listed here makes every pair compare equal.
 */
using Data.Core;
using WPFComponents.ModelPresenter;

namespace WPFComponents.VMCustomSort
{
    public class AnalyticsEmailVMCustomSort : CustomSort<AnalyticsActivityEmailModelVM>
    {
        public override int Compare(AnalyticsActivityEmailModelVM x, AnalyticsActivityEmailModelVM y)
        {
            switch (Column)
            {
                case "Index":
                    if (x.Index == y.Index)
                        return 0;
                    if (x.Index > y.Index)
                        return 1;
                    return -1;

                case "IsBookmarked":
                    // Same flag rule as InContacts below: when only x is bookmarked the result is
                    // 1, so unbookmarked rows come first in ascending order.
                    if (x.IsBookmarked == y.IsBookmarked)
                        return 0;
                    if (x.IsBookmarked == true)
                        return 1;
                    return -1;
                    
                case "InContacts":
                    if (x.InContacts == y.InContacts)
                        return 0;
                    if (x.InContacts == true)
                        return 1;
                    return -1;

                case "Account":
                    // A null Account or Email sorts before any text value.
                    return string.Compare(x.Account, y.Account);

                case "Email":
                    return string.Compare(x.Email, y.Email);

                case "IncomingCount":
                    return x.IncomingCount.CompareTo(y.IncomingCount);

                case "SentCount":
                    return x.SentCount.CompareTo(y.SentCount);

                case "DraftCount":
                    return x.DraftCount.CompareTo(y.DraftCount);

                case "TotalCount":
                    return x.TotalCount.CompareTo(y.TotalCount);

                case "UnknownCount":
                    return x.UnknownCount.CompareTo(y.UnknownCount);

                case "CalendarCount":
                    return x.CalendarCount.CompareTo(y.CalendarCount);

                default:
                    // Covers columns with no defined ordering, so sorting by them has no effect on
                    // the relative order.
                    return 0;
            }
        }
    }
}
