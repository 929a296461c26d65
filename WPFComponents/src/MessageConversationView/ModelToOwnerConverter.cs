/*
 * Returns an owner label for a conversation whose converser is exactly an Email, and an empty
 * string for anything else. It needs a non-null converser and at least one model before it reads
 * the email's From value. An empty From text gives the literal "OWNER"; otherwise that text is
 * returned. Exceptions are logged and give an empty string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Data.Models;
using Data.Conversation;
using System.Linq;

namespace WPFComponents.MessageConversationView
{
    public class ModelToOwnerConverter : IValueConverter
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
                ConversationModel conversation =
                    value as ConversationModel;

                if (conversation == null)
                {
                    return "";
                }

                if (conversation.Converser == null)
                {
                    return "";
                }

                if (conversation.Models == null)
                {
                    return "";
                }

                // The models are only counted, never read, yet an empty list still blocks the
                // owner label.
                if (conversation.Models.Count() == 0)
                {
                    return "";
                }

                String converserType = conversation.Converser.GetType().Name;

                // This is an exact name check, so a subclass of Email returns an empty string here
                // even though the cast below would succeed.
                if (converserType != "Email")
                {
                    return "";
                }

                Data.Models.Email email = conversation.Converser as Data.Models.Email;
                if (email == null)
                {
                    return "";
                }
                // The check compares From's text form, so any From whose ToString gives an empty
                // string maps to OWNER.
                if (email.From.ToString() == "")
                {
                    return "OWNER";
                }
                else
                {
                    return email.From.ToString();
                }
            }
            catch (Exception ex)
            {
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Warning, "{0}: {1}", ex.GetType().Name, ex.Message);
                global::Services.Logger.ServiceLog.Error(ex);
                return "";
            }

        } 

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
