/*
 * Wraps one activity record with chat, call and SMS counters for display and converts it back.
 * FromAnalyticsOther copies the record's counters and passes its Type into a read-only field.
 * ToModel later uses that field to pick which concrete AnalyticsActivityOther subclass to rebuild.
 * The two chart methods walk the same three counters: the pie version adds the count to a singular
 * label, and the bar version uses a plural label alone.
 */
using System;
using System.Collections.Generic;
using Data.Analytics;
using Data.Core;
using WPFComponents.VMCustomSort;

namespace WPFComponents.ModelPresenter
{
    [CustomSort(typeof (AnalyticsOtherVMCustomSort))]
    public class AnalyticsActivityOtherModelVM : AnalyticsActivityModelVMBase
    {
        /// <summary>
        /// Fixed at construction. It decides which subclass ToAnalyticsActivityOther creates and is
        /// written back to the model's Type.
        /// </summary>
        private readonly ActivityType _activityType;

        public AnalyticsActivityOtherModelVM(ActivityType type, int index)
        {
            Index = index;
            _activityType = type;
        }

        public Boolean InContacts { get; set; }
        public IList<string> ContactNames { get; set; }

        /// <summary>
        /// Sum of the three counters, recomputed on each read; with Chat 5, Call 0 and SMS 2 it is
        /// 7.
        /// </summary>
        public int TotalCount
        {
            get
            {
                return ChatCount + CallCount + SMSCount;
            }
        }

        public string Value { get; set; }
        public int ChatCount { get; set; }
        public int CallCount { get; set; }
        public int SMSCount { get; set; }

        /// <summary>
        /// The record's Type goes to the constructor rather than the initializer because
        /// _activityType is readonly and can only be set there.
        /// </summary>
        public static AnalyticsActivityOtherModelVM FromAnalyticsOther(AnalyticsActivityOther activity, int index)
        {
            return new AnalyticsActivityOtherModelVM(activity.Type, index)
                       {
                           Id = activity.ID,
                           Value = activity.Value,
                           ContactNames = activity.ContactNames,
                           ChatCount = activity.ChatCount,
                           CallCount = activity.CallCount,
                           SMSCount = activity.SMSCount,
                       };
        }

        public override IAnalyticsType ToModel()
        {
            return ToAnalyticsActivityOther();
        }

        /// <summary>
        /// Only WhatsApp, Skype and BlackBerryMessenger map to a model class. Any other
        /// ActivityType throws ArgumentOutOfRangeException, so a view model built with such a type
        /// can still be shown, but ToModel fails.
        /// </summary>
        public AnalyticsActivityOther ToAnalyticsActivityOther()
        {
            AnalyticsActivityOther a;
            switch (_activityType)
            {
                case ActivityType.WhatsApp:
                    a = new AnalyticsActivityWhatsApp();
                    break;
                case ActivityType.Skype:
                    a = new AnalyticsActivitySkype();
                    break;
                case ActivityType.BlackBerryMessenger:
                    a = new AnalyticsActivityBlackBerryMessenger();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The shared fields are set after the switch, so each branch only has to choose the
            // concrete type.
            a.Type = _activityType;
            a.Value = Value;
            a.ContactNames = ContactNames;
            a.ChatCount = ChatCount;
            a.CallCount = CallCount;
            a.SMSCount = SMSCount;

            return a;
        }

        /// <summary>
        /// Adds an entry only for counters above zero, so Chat 5, Call 0 and SMS 2 yields two
        /// entries, in chat then SMS order. Each description comes from GetFormatedDescription with
        /// a singular label and the count.
        /// </summary>
        public override List<AnaliticsChartData> GetAnalyticsPieData()
        {
            var chartData = new List<AnaliticsChartData>();
            if (ChatCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("DataModelsChatSingle"), ChatCount),
                    Value = ChatCount
                });
            }

            if (CallCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("Model_Call"), CallCount),
                    Value = CallCount
                });
            }

            if (SMSCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("GlobalSMSSingle"), SMSCount),
                    Value = SMSCount
                });
            }

            return chartData;
        }

        /// <summary>
        /// Mirrors the pie method's filtering and order, but uses plural labels with no count in
        /// the text.
        /// </summary>
        public override List<AnaliticsChartData> GetAnalyticsChartData()
        {
            var chartData = new List<AnaliticsChartData>();
            if (ChatCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("DataModelsChatPlural"),
                    Value = ChatCount
                });
            }

            if (CallCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ReportTemplateCalls"),
                    Value = CallCount
                });
            }

            if (SMSCount > 0)
            {
                chartData.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("DataModelsSMSPlural"),
                    Value = SMSCount
                });
            }

            return chartData;
        }
    }
}
