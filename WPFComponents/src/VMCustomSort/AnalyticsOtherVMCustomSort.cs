/*
 * Compares two analytics rows for chat, call and SMS values by the column name in Column and
 * returns negative, zero or positive. Counts are compared numerically, the Value text with
 * culture-sensitive string.Compare, and the flags with false before true. Any other column name
 * makes the rows compare equal.
 */
using Data.Core;
using WPFComponents.ModelPresenter;

namespace WPFComponents.VMCustomSort
{
    public class AnalyticsOtherVMCustomSort : CustomSort<AnalyticsActivityOtherModelVM>
    {
        public override int Compare(AnalyticsActivityOtherModelVM x, AnalyticsActivityOtherModelVM y)
        {
            switch (Column)
            {
                case "Index":
                    // Explicit three-way comparison; for example, Index 3 against 7 returns -1.
                    if (x.Index == y.Index)
                        return 0;
                    if (x.Index > y.Index)
                        return 1;
                    return -1;

                case "IsBookmarked":
                    if (x.IsBookmarked == y.IsBookmarked)
                        return 0;
                    if (x.IsBookmarked == true)
                        return 1;
                    return -1;

                case "InContacts":
                    // For example, x in contacts and y not returns 1. Equal flags return 0 even
                    // when other columns differ.
                    if (x.InContacts == y.InContacts)
                        return 0;
                    if (x.InContacts == true)
                        return 1;
                    return -1;

                case "Value":
                    // Null Value strings sort before non-null ones.
                    return string.Compare(x.Value, y.Value);

                case "ChatCount":
                    return x.ChatCount.CompareTo(y.ChatCount);

                case "CallCount":
                    return x.CallCount.CompareTo(y.CallCount);

                case "SMSCount":
                    return x.SMSCount.CompareTo(y.SMSCount);

                case "TotalCount":
                    return x.TotalCount.CompareTo(y.TotalCount);

                default:
                    // An unknown column yields 0 for every pair, so no reordering happens.
                    return 0;
            }
        }
    }
}
