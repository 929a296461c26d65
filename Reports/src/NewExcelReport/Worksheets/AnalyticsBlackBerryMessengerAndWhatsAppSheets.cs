/*
 * Builds two analytics worksheets, one for BlackBerry Messenger activity and one for WhatsApp
 * activity, which differ only in the activity type they read and their title. Each sheet takes its
 * items from the first active set group of its type, sorts them by total count, and passes them to
 * AnalyticsSkypeSheet's shared helpers for the column layout and the rows. Both sheets therefore
 * use the same layout as the Skype sheet's other-messenger output. HasContent looks for an active
 * group whose Type is the sheet's activity type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Analytics;
using Reports.NewExcelReport.Infra;
using Reports.Utils;
using ReportBase.ReportSet;
using Common.Resources;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(AnalyticsActivityBlackBerryMessenger))]
    class AnalyticsBlackBerryMessengerSheet : ModelSheet<AnalyticsActivityBlackBerryMessenger>
    {
        public override Func<Set, IEnumerable<AnalyticsActivityBlackBerryMessenger>> ExtractionFunction
        {
            // FirstOrDefault yields null when no active group is a SetGroup of this activity type,
            // and only the first matching group is used.
            get { return (set) => set.ActiveGroups.OfType<SetGroup<AnalyticsActivityBlackBerryMessenger>>().FirstOrDefault(); }
        }

        public override IEnumerable<AnalyticsActivityBlackBerryMessenger> DefaultOrder(IEnumerable<AnalyticsActivityBlackBerryMessenger> items)
        {
            // Highest TotalCount first: an item counting 40 is listed above one counting 12.
            return items.OrderByDescending(x => x.TotalCount);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            return AnalyticsSkypeSheet.GetColumnsForOther();
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            // Rows come from the Skype sheet's helper, so they match the columns returned by
            // GetColumnsForOther.
            return AnalyticsSkypeSheet.GetRowsForOther(GetItemsFromSet(set));
        }

        public override bool HasContent(Set set)
        {
            return set.ActiveGroups.Any(g => g.Type == typeof(AnalyticsActivityBlackBerryMessenger));
        }

        public override string Title
        {
            get { return ResourceService.GetString("AnalyticsBlackBerryMessenger"); }
        }
    }

    [ModelTable(typeof(AnalyticsActivityWhatsApp))]
    class AnalyticsWhatsAppSheet : ModelSheet<AnalyticsActivityWhatsApp>
    {
        public override Func<Set, IEnumerable<AnalyticsActivityWhatsApp>> ExtractionFunction
        {
            get { return (set) => set.ActiveGroups.OfType<SetGroup<AnalyticsActivityWhatsApp>>().FirstOrDefault(); }
        }

        public override IEnumerable<AnalyticsActivityWhatsApp> DefaultOrder(IEnumerable<AnalyticsActivityWhatsApp> items)
        {
            return items.OrderByDescending(x => x.TotalCount);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            return AnalyticsSkypeSheet.GetColumnsForOther();
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            return AnalyticsSkypeSheet.GetRowsForOther(GetItemsFromSet(set));
        }

        public override bool HasContent(Set set)
        {
            return set.ActiveGroups.Any(g => g.Type == typeof(AnalyticsActivityWhatsApp));
        }

        public override string Title
        {
            get { return ResourceService.GetString("AnalyticsWhatsApp"); }
        }
    }
}
