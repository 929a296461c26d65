using System.Linq;
using Data.Core;
using WPFComponents.ModelPresenter;

namespace WPFComponents.VMCustomSort
{
    /// <summary>
    /// Orders timeline rows by the timeline columns (time, type, direction, parties, attachments,
    /// position), and by the model fields for any other column.
    /// </summary>
    public class TimeLineModelVMCustomSort : CustomSort<TimeLineModelVM>
    {
        public override int Compare(TimeLineModelVM x, TimeLineModelVM y)
        {
            switch (Column)
            {
                case TimeLineModelVM.TIMESTAMP_COLUMN:
                case TimeLineModelVM.GOUPINGTIMESTAMP_COLUMN:
                    return x.TimeStamp.CompareTo(y.TimeStamp);

                case TimeLineModelVM.TYPE_COLUMN:
                    return ModelVMCustomSort.CompareValues(x.LocalizedTypeName, y.LocalizedTypeName);

                case TimeLineModelVM.DIRECTION_COLUMN:
                    return ModelVMCustomSort.CompareValues(x.LocalizedDirection, y.LocalizedDirection);

                case TimeLineModelVM.PARTY_COLUMN:
                    return ModelVMCustomSort.CompareValues(JoinParties(x), JoinParties(y));

                case TimeLineModelVM.ATTACHMENTS_COLUMN:
                    return CountAttachments(x).CompareTo(CountAttachments(y));

                case TimeLineModelVM.POSITION_COLUMN:
                    return ModelVMCustomSort.CompareValues(x.Position, y.Position);

                case "Index":
                    return x.Index.CompareTo(y.Index);

                case "IsBookmarked":
                    return x.IsBookmarked.CompareTo(y.IsBookmarked);

                default:
                    return ModelVMCustomSort.CompareFields(x, y, Column);
            }
        }

        private static string JoinParties(TimeLineModelVM item)
        {
            return item.Parties == null ? null : string.Join(", ", item.Parties);
        }

        private static int CountAttachments(TimeLineModelVM item)
        {
            return item.Attachments == null ? 0 : item.Attachments.Count;
        }
    }
}
