/*
 * Wraps one phone-number activity record and converts it to and from AnalyticsActivityPhone. The
 * record holds call, SMS and MMS counters plus a total call duration. Each group has four counters
 * and a read-only total computed from them, and TotalCount adds the three group totals.
 * GetAnalyticsPieData charts the three group totals, while GetAnalyticsChartData charts every
 * nonzero counter on its own. The two views therefore agree on the grand sum but not on the number
 * of entries.
 */
using System;
using System.Collections.Generic;
using Data.Analytics;
using Data.Core;
using WPFComponents.VMCustomSort;

namespace WPFComponents.ModelPresenter
{
    [CustomSort(typeof(AnalyticsPhoneVMCustomSort))]
    public class AnalyticsActivityPhoneModelVM : AnalyticsActivityModelVMBase
    {
        /// <summary>
        /// The constructor is public here, so instances can be created directly as well as through
        /// FromAnalyticsPhone.
        /// </summary>
        public AnalyticsActivityPhoneModelVM(int index)
        {
            Index = index;
        }

        public String Phone { get; set; }
        public Boolean InContacts { get; set; }
        public List<String> ContactNames { get; set; }

        /// <summary>
        /// Every read recomputes the sum of all twelve counters through the three group totals;
        /// TotalCallsDuration is not part of it.
        /// </summary>
        public int TotalCount
        {
            get
            {
                return TotalCallsCount + TotalSMSCount + TotalMMSCount;
            }
        }
        #region Calls

        /// <summary>
        /// Each call counter becomes its own entry in GetAnalyticsChartData when above zero, and is
        /// folded into TotalCallsCount for the pie.
        /// </summary>
        public int IncomingCount { get; set; }
        public int OutgoingCount { get; set; }
        public int MissedCount { get; set; }
        public int UnknownCount { get; set; }

        /// <summary>
        /// With Incoming 2, Outgoing 0, Missed 1 and Unknown 0 this is 3, the value the pie data
        /// shows for calls.
        /// </summary>
        public int TotalCallsCount
        {
            get { return IncomingCount + OutgoingCount + MissedCount + UnknownCount; }
        }

        /// <summary>
        /// Carried through both conversions but used by neither chart method.
        /// </summary>
        public TimeSpan TotalCallsDuration { get; set; }
        #endregion

        #region SMS

        public int SentSMSCount { get; set; }
        public int ReceivedSMSCount { get; set; }
        public int DraftSMSCount { get; set; }
        public int UnknownSMSCount { get; set; }

        /// <summary>
        /// Same four-way sum as the call total; the pie data shows it as a single SMS entry.
        /// </summary>
        public int TotalSMSCount
        {
            get
            {
                return SentSMSCount + ReceivedSMSCount + DraftSMSCount + UnknownSMSCount;
            }
        }
        #endregion

        #region MMS
        public int SentMMSCount { get; set; }
        public int ReceivedMMSCount { get; set; }
        public int DraftMMSCount { get; set; }
        public int UnknownMMSCount { get; set; }

        /// <summary>
        /// MMS total, feeding both TotalCount and the single MMS pie entry.
        /// </summary>
        public int TotalMMSCount { get { return SentMMSCount + ReceivedMMSCount + DraftMMSCount + UnknownMMSCount; } }

        #endregion

        /// <summary>
        /// Returns the phone-specific model as the base IAnalyticsType.
        /// </summary>
        public override IAnalyticsType ToModel()
        {
            return ToAnalyticsActivityPhone();
        }

        /// <summary>
        /// Copies only the stored counters, duration and contact fields into a new
        /// AnalyticsActivityPhone; the totals here are derived from those counters.
        /// </summary>
        public AnalyticsActivityPhone ToAnalyticsActivityPhone()
        {
            var activityPhone = new AnalyticsActivityPhone
            {
                Phone = Phone,
                InContacts = InContacts,
                ContactNames = ContactNames,
                //calls
                IncomingCount = IncomingCount,
                OutgoingCount = OutgoingCount,
                MissedCount = MissedCount,
                UnknownCount = UnknownCount,
                TotalCallsDuration = TotalCallsDuration,
                //sms
                SentSMSCount = SentSMSCount,
                ReceivedSMSCount = ReceivedSMSCount,
                DraftSMSCount = DraftSMSCount,
                UnknownSMSCount = UnknownSMSCount,
                //mms
                SentMMSCount = SentMMSCount,
                ReceivedMMSCount = ReceivedMMSCount,
                DraftMMSCount = DraftMMSCount,
                UnknownMMSCount = UnknownMMSCount,
            };
            return activityPhone;
        }

        /// <summary>
        /// Takes the record's ID as Id and the caller's index as Index; the other fields match
        /// those copied by ToAnalyticsActivityPhone.
        /// </summary>
        public static AnalyticsActivityPhoneModelVM FromAnalyticsPhone(AnalyticsActivityPhone activity, int index)
        {
            return new AnalyticsActivityPhoneModelVM(index)
                       {
                           Id = activity.ID,
                           Phone = activity.Phone,
                           InContacts = activity.InContacts,
                           ContactNames = activity.ContactNames,
                           //calls
                           IncomingCount = activity.IncomingCount,
                           OutgoingCount = activity.OutgoingCount,
                           MissedCount = activity.MissedCount,
                           UnknownCount = activity.UnknownCount,
                           TotalCallsDuration = activity.TotalCallsDuration,
                           //sms
                           SentSMSCount = activity.SentSMSCount,
                           ReceivedSMSCount = activity.ReceivedSMSCount,
                           DraftSMSCount = activity.DraftSMSCount,
                           UnknownSMSCount = activity.UnknownSMSCount,
                           //mms
                           SentMMSCount = activity.SentMMSCount,
                           ReceivedMMSCount = activity.ReceivedMMSCount,
                           DraftMMSCount = activity.DraftMMSCount,
                           UnknownMMSCount = activity.UnknownMMSCount,
                       };
        }


        /// <summary>
        /// Coarse view with at most three entries, one per group whose total is above zero, in
        /// calls, SMS, MMS order. Each entry is labelled by GetFormatedDescription with the group
        /// total. With calls 3, SMS 4 and MMS 0 the list holds two entries, valued 3 and 4.
        /// </summary>
        public override List<AnaliticsChartData> GetAnalyticsPieData()
        {
            #region calls

            var chartData = new List<AnaliticsChartData>();
            //calls
            if (TotalCallsCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                                  {
                                      Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("AnalyticsActivityCallCount"), TotalCallsCount),
                                      Value = TotalCallsCount
                                  });
            }

            #endregion

            // A number with only call activity fails this test and the MMS test, giving a
            // one-entry pie.
            if (TotalSMSCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("AnalyticsActivitySMSCount"), TotalSMSCount),
                    Value = TotalSMSCount
                });
            }

            #region mms

            //mms
            if (TotalMMSCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                                  {
                                      Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("GlobalMMS"), TotalMMSCount),
                                      Value = TotalMMSCount
                                  });
            }

            #endregion

            return chartData;
        }

        /// <summary>
        /// Fine view with up to twelve entries, one per nonzero counter. Entries are grouped as
        /// calls, SMS, then MMS, and within each group follow the order the counters are declared.
        /// Labels are plain localized strings with no count. Incoming 2, Missed 1 and Sent SMS 4
        /// give three entries here, against two in the pie data.
        /// </summary>
        public override List<AnaliticsChartData> GetAnalyticsChartData()
        {
            var chartData = new List<AnaliticsChartData>();

            #region calls

            //calls
            if (IncomingCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartCallIncomming"),
                    Value = IncomingCount
                });
            }

            if (OutgoingCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartCallOutgoing"),
                    Value = OutgoingCount
                });
            }

            if (MissedCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartCallMissed"),
                    Value = MissedCount
                });
            }

            if (UnknownCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartCallUnknown"),
                    Value = UnknownCount
                });
            }

            #endregion

            #region sms

            // SMS entries follow the call entries, so their positions in the returned list shift
            // whenever a call counter is zero.
            if (SentSMSCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartSMSSent"),
                    Value = SentSMSCount
                });
            }

            if (ReceivedSMSCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartSMSRecived"),
                    Value = ReceivedSMSCount
                });
            }

            if (DraftSMSCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartSMSDraft"),
                    Value = DraftSMSCount
                });
            }

            if (UnknownSMSCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartSMSUnknown"),
                    Value = UnknownSMSCount
                });
            }

            #endregion

            #region mms

            //mms
            if (SentMMSCount > 0)
            {
                // MMS entries come last; with only MMS activity the list starts here.
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartMMSSent"),
                    Value = SentMMSCount
                });
            }

            if (ReceivedMMSCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartMMSRecived"),
                    Value = ReceivedMMSCount
                });
            }

            if (DraftMMSCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartMMSDraft"),
                    Value = DraftMMSCount
                });
            }

            if (UnknownMMSCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ChartMMSUnknown"),
                    Value = UnknownMMSCount
                });
            }

            #endregion

            return chartData;
        }
    }
}
