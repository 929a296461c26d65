/*
 * Formats a Party for display as its identifier followed by its name. A null or content-less party
 * gives an empty string, and any exception is logged before an empty string is returned.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Data.Models;

namespace WPFComponents.MessageConversationView
{
    public class PartyToStringConverter : IValueConverter
    {
        #region IValueConverter
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            try
            {
                Data.Models.Party party =
                    value as Data.Models.Party;

                if (party == null)
                {
                    return string.Empty;
                }

                if (!party.HasContent)
                {
                    return string.Empty;
                }

                // Identifier 555 with name Desk gives "555 Desk", and only a name gives "Desk".
                // Only an identifier gives "555" followed by the separator space, because the
                // space depends on the identifier alone.
                return string.Format(
                    "{0}{1}{2}",
                    party.Identifier.HasContent ? party.Identifier.ToString() : "",
                    party.Identifier.HasContent ? " " : "",
                    party.Name.HasContent ? party.Name.ToString() : "");
            }
            catch (Exception ex)
            {
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Warning, "{0}: {1}", ex.GetType().Name, ex.Message);
                global::Services.Logger.ServiceLog.Error(ex);
                return "";
            }
        } 

        /// <summary>
        /// Converting back throws, so bindings that use this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
