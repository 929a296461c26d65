/*
 * Wraps one email activity record for display and converts it back. FromAnalyticsEmail copies an
 * AnalyticsActivityEmail's ID and counters into a new view model. ToModel rebuilds an
 * AnalyticsActivityEmail from the current property values. Two methods turn the counters into
 * chart series; GetAnalyticsPieData and GetAnalyticsChartData walk the same five counters in the
 * same order and differ only in the label text. The counters are plain settable properties, so
 * TotalCount is recomputed on every read.
 */
using System;
using System.Collections.Generic;

using Data.Analytics;
using Data.Core;
using WPFComponents.VMCustomSort;

namespace WPFComponents.ModelPresenter
{
    /// <summary>
    /// The CustomSort attribute names AnalyticsEmailVMCustomSort as the sort type for this view
    /// model.
    /// </summary>
    [CustomSort(typeof(AnalyticsEmailVMCustomSort))]
    public class AnalyticsActivityEmailModelVM : AnalyticsActivityModelVMBase
    {

        /// <summary>
        /// Protected, so outside code builds instances through FromAnalyticsEmail; the index goes
        /// into the inherited Index property.
        /// </summary>
        protected AnalyticsActivityEmailModelVM(int index)
        {
            Index = index;
        }

        public string Account { get; set; }
        public String Email { get; set; }
        public Boolean InContacts { get; set; }

        public IList<String> ContactNames { get; set; }

        /// <summary>
        /// Sums the four message counters but not CalendarCount. With Incoming 3, Sent 2 and
        /// Calendar 4, TotalCount is 5, while the charts show three entries adding up to 9.
        /// </summary>
        public int TotalCount { get { return IncomingCount + SentCount + DraftCount + UnknownCount; } }
        public int IncomingCount { get; set; }
        
        public int SentCount { get; set; }
        
        public int DraftCount { get; set; }
      
        public int UnknownCount { get; set; }
       
        public int CalendarCount { get; set; }
        
        /// <summary>
        /// Copies ID into Id along with the contact fields and every counter; the index is not part
        /// of the source record and comes from the caller.
        /// </summary>
        public static AnalyticsActivityEmailModelVM FromAnalyticsEmail(AnalyticsActivityEmail activity, int index)
        {
            return new AnalyticsActivityEmailModelVM(index)
                       {
                           Id = activity.ID,
                           Account = activity.Account,
                           Email = activity.Email,
                           InContacts = activity.InContacts,
                           ContactNames = activity.ContactNames,
                           IncomingCount = activity.IncomingCount,
                           SentCount = activity.SentCount,
                           DraftCount = activity.DraftCount,
                           UnknownCount = activity.UnknownCount,
                           CalendarCount = activity.CalendarCount,
                       };
        }

        /// <summary>
        /// Builds a new AnalyticsActivityEmail on each call from the current property values, so
        /// changes made through the setters show up in the result.
        /// </summary>
        public AnalyticsActivityEmail ToAnalyticsActivityEmail()
        {
            var activityEmail = new AnalyticsActivityEmail
            {
                Account = Account,
                Email = Email,
                InContacts = InContacts,
                ContactNames = ContactNames,
                IncomingCount = IncomingCount,
                SentCount = SentCount,
                DraftCount = DraftCount,
                UnknownCount = UnknownCount,
                CalendarCount = CalendarCount
            };
            return activityEmail;
        }

        /// <summary>
        /// Meets the base contract by returning the email-specific model from
        /// ToAnalyticsActivityEmail.
        /// </summary>
        public override IAnalyticsType ToModel()
        {
            return ToAnalyticsActivityEmail();
        }

        /// <summary>
        /// Emits one entry per counter above zero, in the order incoming, sent, draft, unknown,
        /// calendar. Each label is built by GetFormatedDescription from the localized name and the
        /// count. When every counter is zero the result is an empty list rather than null.
        /// </summary>
        public override List<AnaliticsChartData> GetAnalyticsPieData()
        {
            var chartData = new List<AnaliticsChartData>();
            //incoming
            if (IncomingCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("CallLogIncoming"), IncomingCount),
                    Value = IncomingCount
                });
            }

            //outgoing
            if (SentCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("GlobalSent"), SentCount),
                    Value = SentCount
                });
            }

            //draft
            if (DraftCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("SMSFolderDrafts"), DraftCount),
                    Value = DraftCount
                });
            }

            //unknown
            if (UnknownCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("GlobalUnknown"), UnknownCount),
                    Value = UnknownCount
                });
            }

            //calendar
            if (CalendarCount > 0)
            {
                // Calendar entries appear in both chart lists even though TotalCount leaves them
                // out.
                chartData.Add(new AnaliticsChartData
                {
                    Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("AnalyticsActivityCalendarCount"), CalendarCount),
                    Value = CalendarCount
                });
            }

            return chartData;
        }

        /// <summary>
        /// Uses the same counters, order and zero filtering as GetAnalyticsPieData, but the
        /// Description is only the localized resource string, without the count. With Draft 2 and
        /// every other counter at 0, the list holds one entry whose Value is 2.
        /// </summary>
        public override List<AnaliticsChartData> GetAnalyticsChartData()
        {
            var chartData = new List<AnaliticsChartData>();
            //incoming
            if (IncomingCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("CallLogIncoming"),
                    Value = IncomingCount
                });
            }

            //outgoing
            if (SentCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("GlobalSent"),
                    Value = SentCount
                });
            }

            //draft
            if (DraftCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("SMSFolderDrafts"),
                    Value = DraftCount
                });
            }

            //unknown
            if (UnknownCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("GlobalUnknown"),
                    Value = UnknownCount
                });
            }

            //calendar
            if (CalendarCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("AnalyticsActivityCalendarCount"),
                    Value = CalendarCount
                });
            }

            return chartData;
        }
    }
}
