/*
 * Entry that counts entity bookmarks across a project's extraction groups. Bookmarks in groups
 * with timeline models are taken to overlap the timeline group's own bookmarks, so those two are
 * combined with a maximum rather than added. Count covers active groups only and Total covers all
 * groups; the entry starts active only when Count is above zero.
 */
using System.Linq;

namespace WPFComponents.Reports.MultipleReportWindow.Data
{
    public class EntityBookmarksGroupInfo : SetGroupInfo
    {
        public EntityBookmarksGroupInfo(DataStoreInfo dataStoreInfo)
        {
            CalculateCount(dataStoreInfo);
            CalculateTotal(dataStoreInfo);

            Active = Count > 0;
            EntityType = typeof (global::Data.EntityBookmark);
            Name = Common.Resources.ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks");
        }

        private int _count;
        /// <summary>
        /// Hides the base class Count and adds change notification; code holding a SetGroupInfo
        /// reference reads the base property instead.
        /// </summary>
        public int Count
        {
            get { return _count; }
            set
            {
                if (_count == value)
                    return;

                _count = value;
                OnPropertyChanged("Count");
            }
        }

        /// <summary>
        /// Each group contributes its own plus its inner group's bookmarks. Example: active
        /// non-timeline groups with 4 and 2+1 give 7, active timeline-model groups give 3+5=8, an
        /// active timeline group holding 10 lifts that to 10, so Count is 17. Requires
        /// ExtractionGroups to be non-null.
        /// </summary>
        public void CalculateCount(DataStoreInfo dataStoreInfo)
        {
            var tlGroup = (TimeLineGroupInfo)dataStoreInfo.ExtractionGroups.FirstOrDefault(g => g is TimeLineGroupInfo);

            var withoutTLcount = dataStoreInfo.ExtractionGroups
                .Where(g => g.Active && !g.HasTimeLineModels)
                .Sum(i => i.BookmarksCount + (i.InnerGroupInfo != null ? i.InnerGroupInfo.BookmarksCount : 0));

            var withTLcount = dataStoreInfo.ExtractionGroups
                .Where(g => g.Active && g.HasTimeLineModels && !(g is TimeLineGroupInfo))
                .Sum(i => i.BookmarksCount + (i.InnerGroupInfo != null ? i.InnerGroupInfo.BookmarksCount : 0));

            if (tlGroup != null && tlGroup.Active)
                withTLcount = System.Math.Max(withTLcount, tlGroup.BookmarksCount);

            Count = withoutTLcount + withTLcount;
        }

        private void CalculateTotal(DataStoreInfo dataStoreInfo)
        {
            var tlGroup = (TimeLineGroupInfo)dataStoreInfo.ExtractionGroups.FirstOrDefault(g => g is TimeLineGroupInfo);

            var withoutTLcount = dataStoreInfo.ExtractionGroups
                .Where(g => !g.HasTimeLineModels)
                .Sum(i => i.BookmarksCount + (i.InnerGroupInfo != null ? i.InnerGroupInfo.BookmarksCount : 0));

            var withTLcount = dataStoreInfo.ExtractionGroups
                .Where(g => g.HasTimeLineModels && !(g is TimeLineGroupInfo))
                .Sum(i => i.BookmarksCount + (i.InnerGroupInfo != null ? i.InnerGroupInfo.BookmarksCount : 0));

            if (tlGroup != null)
                withTLcount = System.Math.Max(withTLcount, tlGroup.BookmarksCount);

            Total = withoutTLcount + withTLcount;
        }
    }
}
