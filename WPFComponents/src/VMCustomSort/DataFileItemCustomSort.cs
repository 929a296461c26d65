using Data.Core;
using Data.Fields;
using Logic.Services.Media;

namespace WPFComponents.VMCustomSort
{
    /// <summary>
    /// Orders file rows by the row number, the bookmark flag or the file field of the column's
    /// name (name, path, size, times, metadata).
    /// </summary>
    public class DataFileItemCustomSort : CustomSort<DataFileItem>
    {
        public override int Compare(DataFileItem x, DataFileItem y)
        {
            switch (Column)
            {
                case "Index":
                    return x.Index.CompareTo(y.Index);

                case "IsBookmarked":
                    return x.IsBookmarked.CompareTo(y.IsBookmarked);

                default:
                    if (Column == null)
                        return 0;

                    DataFileField first, second;
                    x.Fields.TryGetValue(Column, out first);
                    y.Fields.TryGetValue(Column, out second);
                    return ModelVMCustomSort.CompareValues(first == null ? null : first.Value, second == null ? null : second.Value);
            }
        }
    }
}
