using System;
using Data.Core;
using WPFComponents.ModelPresenter;

namespace WPFComponents.VMCustomSort
{
    /// <summary>
    /// Orders model rows by the column named in Column: the row number, the bookmark flag, or the
    /// value of the model field of that name. Rows missing the field come first; values that
    /// cannot be compared are ordered by their text.
    /// </summary>
    public class ModelVMCustomSort : CustomSort<ModelVM>
    {
        public override int Compare(ModelVM x, ModelVM y)
        {
            switch (Column)
            {
                case "Index":
                    return x.Index.CompareTo(y.Index);

                case "IsBookmarked":
                    return x.IsBookmarked.CompareTo(y.IsBookmarked);

                default:
                    return CompareFields(x, y, Column);
            }
        }

        internal static int CompareFields(ModelVM x, ModelVM y, string fieldName)
        {
            if (fieldName == null)
                return 0;

            FieldVM first, second;
            x.Fields.TryGetValue(fieldName, out first);
            y.Fields.TryGetValue(fieldName, out second);
            return CompareValues(first == null ? null : first.Instance, second == null ? null : second.Instance);
        }

        internal static int CompareValues(object x, object y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;

            var comparable = x as IComparable;
            if (comparable != null && x.GetType() == y.GetType())
            {
                try
                {
                    return comparable.CompareTo(y);
                }
                catch (ArgumentException)
                {
                }
            }
            return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
