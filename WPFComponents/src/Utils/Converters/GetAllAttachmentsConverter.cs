/*
 * Collects all attachments of a message model into one new list, returning an empty list for null
 * or unsupported models.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Data.Models;

namespace WPFComponents.Utils.Converters
{
    public class GetAllAttachmentsConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<Attachment> all = new List<Attachment>();
            var model = value as Model;
            if (model == null)
                return all;

            // Matches on the runtime type name, so only classes named exactly InstantMessage, MMS
            // or Email match, and both MMS and Email are cast to MailMessage.
            switch (model.GetType().Name)
            {
                case "InstantMessage":
                    // Both the single Attachment and the Attachments collection are added when
                    // they have content, the single one first.
                    var im = (InstantMessage) model;
                    if (im.Attachment.HasContent)
                        all.Add(im.Attachment.Value);

                    if (im.Attachments.HasContent)
                        all.AddRange(im.Attachments.GetValues<Attachment>(true));

                    break;
                case "MMS":
                case "Email":
                    all.AddRange(((MailMessage) model).Attachments.GetValues<Attachment>(true));
                    break;

                default:
                    break;
            }

            return all;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
