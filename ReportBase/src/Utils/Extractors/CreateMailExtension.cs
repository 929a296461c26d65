using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Services.Logger;

namespace ReportBase.Utils.Extractors
{
    /// <summary>
    /// Writes a mail as a MIME message (.eml): the headers, the body as UTF-8 text and each
    /// attachment, all in base64.
    /// </summary>
    public static class CreateMailExtension
    {
        /// <summary>
        /// False, with the error logged, when the file could not be written.
        /// </summary>
        public static bool SaveMail(ExportMessageData message, string path)
        {
            try
            {
                var boundary = "----=_Part_" + Guid.NewGuid().ToString("N");
                var eml = new StringBuilder();
                if (message.From != null)
                {
                    AppendHeader(eml, "From", message.From);
                }
                if (message.To.Count > 0)
                {
                    AppendHeader(eml, "To", string.Join(", ", message.To.ToArray()));
                }
                if (message.Cc.Count > 0)
                {
                    AppendHeader(eml, "Cc", string.Join(", ", message.Cc.ToArray()));
                }
                if (message.Bcc.Count > 0)
                {
                    AppendHeader(eml, "Bcc", string.Join(", ", message.Bcc.ToArray()));
                }
                AppendHeader(eml, "Subject", message.Subject);
                if (message.Date.HasValue)
                {
                    var date = message.Date.Value;
                    eml.AppendFormat(CultureInfo.InvariantCulture, "Date: {0:ddd, dd MMM yyyy HH:mm:ss} {1}{2:00}{3:00}\r\n",
                                     date, date.Offset < TimeSpan.Zero ? "-" : "+", Math.Abs(date.Offset.Hours), Math.Abs(date.Offset.Minutes));
                }
                eml.Append("MIME-Version: 1.0\r\n");
                eml.Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n");
                eml.Append("--").Append(boundary).Append("\r\n");
                eml.Append("Content-Type: text/plain; charset=utf-8\r\nContent-Transfer-Encoding: base64\r\n\r\n");
                AppendBase64(eml, Encoding.UTF8.GetBytes(message.Body));
                foreach (var attachment in message.Attachments)
                {
                    var name = EncodeHeader(attachment.FileName);
                    eml.Append("--").Append(boundary).Append("\r\n");
                    eml.Append("Content-Type: ").Append(attachment.ContentType).Append("; name=\"").Append(name).Append("\"\r\n");
                    eml.Append("Content-Disposition: attachment; filename=\"").Append(name).Append("\"\r\n");
                    eml.Append("Content-Transfer-Encoding: base64\r\n\r\n");
                    using (var data = new MemoryStream())
                    {
                        attachment.Content.Position = 0;
                        attachment.Content.CopyTo(data);
                        AppendBase64(eml, data.ToArray());
                    }
                }
                eml.Append("--").Append(boundary).Append("--\r\n");
                File.WriteAllText(path, eml.ToString(), Encoding.ASCII);
                return true;
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
                return false;
            }
        }

        private static void AppendHeader(StringBuilder eml, string name, string value)
        {
            eml.Append(name).Append(": ").Append(EncodeHeader(value)).Append("\r\n");
        }

        /// <summary>
        /// Header text as is when it is plain ASCII, else as an RFC 2047 encoded word.
        /// </summary>
        private static string EncodeHeader(string text)
        {
            if (text.All(c => c >= 32 && c < 127))
            {
                return text;
            }
            return "=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "?=";
        }

        private static void AppendBase64(StringBuilder eml, byte[] data)
        {
            var base64 = Convert.ToBase64String(data);
            for (var i = 0; i < base64.Length; i += 76)
            {
                eml.Append(base64, i, Math.Min(76, base64.Length - i)).Append("\r\n");
            }
        }
    }
}
