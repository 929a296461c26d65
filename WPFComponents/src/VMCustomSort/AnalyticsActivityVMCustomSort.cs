/*
 * Compares two analytics activity rows by the column name held in Column, which comes from
 * CustomSort, and returns negative, zero or positive in the usual comparer way. Counts are
 * compared numerically, names with string.Compare, and flags put false before true. An unknown
 * column name makes every pair equal.
 */
using Data.Core;
using WPFComponents.ModelPresenter;

namespace WPFComponents.VMCustomSort
{
    public class AnalyticsActivityVMCustomSort : CustomSort<AnalyticsActivityModelVM>
    {
        public override int Compare(AnalyticsActivityModelVM x, AnalyticsActivityModelVM y)
        {
            switch (Column)
            {
                case "Index":
                    // Gives the same result as CompareTo: a lower Index sorts first.
                    if (x.Index == y.Index)
                        return 0;
                    if (x.Index > y.Index)
                        return 1;
                    return -1;

                case "IsContact":
                    // A flag set on x but not on y returns 1, so in ascending order rows without
                    // the flag come first.
                    if (x.IsContact == y.IsContact)
                        return 0;
                    if (x.IsContact == true)
                        return 1;
                    return -1;

                case "IsBookmarked":
                    if (x.IsBookmarked == y.IsBookmarked)
                        return 0;
                    if (x.IsBookmarked == true)
                        return 1;
                    return -1;

                case "Name":
                    // string.Compare is culture-sensitive and treats null as smaller than any
                    // string, so rows without a name sort first.
                    return string.Compare(x.Name, y.Name);

                case "TotalCount":
                    return x.TotalCount.CompareTo(y.TotalCount);

                case "PhoneCount":
                    return x.PhoneCount.CompareTo(y.PhoneCount);

                case "EmailCount":
                    return x.EmailCount.CompareTo(y.EmailCount);

                case "OthersCount":
                    return x.OthersCount.CompareTo(y.OthersCount);

                default:
                    // Returning 0 for an unmatched column leaves the order of equal rows to the
                    // sorting routine.
                    return 0;
            }
        }
    }
}
