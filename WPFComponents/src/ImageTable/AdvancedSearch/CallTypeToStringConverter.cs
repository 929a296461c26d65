/*
 * Turns a call type into its localized label so a WPF binding can show it; the static overload
 * does the mapping and the binding overload only unboxes the value and calls it.
 */
using System;
using System.Globalization;
using System.Text;
using Common.Resources;
using System.Windows.Data;
using Data.Models.TelephonyModels;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class CallTypeToStringConverter: IValueConverter
    {
        /// <summary>
        /// Each of the eight named call types is looked up in the resource service by its own key;
        /// any other numeric value falls out of the switch and returns null.
        /// </summary>
        public static string Convert(CallType callType)
        {
            switch (callType)
            {
                case CallType.Unknown:
                    return ResourceService.GetString("GlobalUnknown");
                case CallType.Incoming:
                    return ResourceService.GetString("CallLogIncoming");
                case CallType.Outgoing:
                    return ResourceService.GetString("CallLogOutgoing");
                case CallType.Missed:
                    return ResourceService.GetString("CallLogMissed");
                case CallType.SentMessages:
                    return ResourceService.GetString("CallLogSentMessages");
                case CallType.ReceivedMessages:
                    return ResourceService.GetString("CallLogReceivedMessages");
                case CallType.Hotlist:
                    return ResourceService.GetString("CallLogHotlist");
                case CallType.Conference:
                    return ResourceService.GetString("CallLogConference");
            }
            return null;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if value is null or is not a boxed CallType, so the binding source
            // must supply a CallType.
            return Convert((CallType)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
