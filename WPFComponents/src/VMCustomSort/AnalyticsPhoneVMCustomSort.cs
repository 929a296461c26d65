/*
 * Compares two phone analytics rows by the column name in Column and returns negative, zero or
 * positive. The columns fall into groups: Index and the flags, the phone text, call counts with
 * total call duration, SMS counts, and MMS counts. Each group uses the matching built-in
 * comparison: numeric CompareTo, culture-sensitive string.Compare, or TimeSpan.Compare. The flags
 * put false before true. Any column name not listed compares every pair as equal.
 */
using System;
using Data.Core;
using WPFComponents.ModelPresenter;

namespace WPFComponents.VMCustomSort
{
    public class AnalyticsPhoneVMCustomSort : CustomSort<AnalyticsActivityPhoneModelVM>
    {
        public override int Compare(AnalyticsActivityPhoneModelVM x, AnalyticsActivityPhoneModelVM y)
        {
            switch (Column)
            {
                case "Index":
                    // Unlike the sibling sorters this uses CompareTo, but the sign of the result
                    // is the same: a lower Index sorts first.
                    return   x.Index.CompareTo(y.Index);

                case "IsBookmarked":
                    // Two equal flags give 0. Otherwise the bookmarked row counts as greater and
                    // goes after the unbookmarked one in ascending order.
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

                case "Phone":
                    // A null Phone sorts before any number string.
                    return string.Compare(x.Phone, y.Phone);

                case "IncomingCount":
                    return x.IncomingCount.CompareTo(y.IncomingCount);

                case "OutgoingCount":
                    return x.OutgoingCount.CompareTo(y.OutgoingCount);

                case "MissedCount":
                    return x.MissedCount.CompareTo(y.MissedCount);

                case "UnknownCount":
                    return x.UnknownCount.CompareTo(y.UnknownCount);

                case "TotalCount":
                    return x.TotalCount.CompareTo(y.TotalCount);

                case "TotalCallsCount":
                    return x.TotalCallsCount.CompareTo(y.TotalCallsCount);

                case "TotalCallsDuration":
                    // Compares durations by ticks; for example, 2 minutes against 90 seconds
                    // returns 1.
                    return TimeSpan.Compare(x.TotalCallsDuration, y.TotalCallsDuration);


                case "SentSMSCount":
                    // The SMS columns compare their counts numerically, one column each.
                    return x.SentSMSCount.CompareTo(y.SentSMSCount);

                case "ReceivedSMSCount":
                    return x.ReceivedSMSCount.CompareTo(y.ReceivedSMSCount);

                case "DraftSMSCount":
                    return x.DraftSMSCount.CompareTo(y.DraftSMSCount);

                case "UnknownSMSCount":
                    return x.UnknownSMSCount.CompareTo(y.UnknownSMSCount);

                case "TotalSMSCount":
                    return x.TotalSMSCount.CompareTo(y.TotalSMSCount);


                case "SentMMSCount":
                    // The MMS columns follow the same numeric pattern as the SMS ones.
                    return x.SentMMSCount.CompareTo(y.SentMMSCount);

                case "ReceivedMMSCount":
                    return x.ReceivedMMSCount.CompareTo(y.ReceivedMMSCount);

                case "DraftMMSCount":
                    return x.DraftMMSCount.CompareTo(y.DraftMMSCount);

                case "UnknownMMSCount":
                    return x.UnknownMMSCount.CompareTo(y.UnknownMMSCount);

                case "TotalMMSCount":
                    return x.TotalMMSCount.CompareTo(y.TotalMMSCount);

                default:
                    // An unmatched column name returns 0, so rows keep whatever relative order the
                    // sort gives equal items.
                    return 0;
            }
        }
    }
}
