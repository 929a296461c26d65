using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Data.Models;

namespace ReportBase.Utils.Extractors
{
    /// <summary>
    /// What a mail file holds of an e-mail: its headers, its body and its attachments' names,
    /// types and contents.
    /// </summary>
    public class ExportMessageData
    {
        public ExportMessageData(MailMessage email)
        {
            From = email.From.Value == null ? null : PartyText(email.From.Value);
            To = email.To.Select(PartyText).Where(p => p.Length > 0).ToList();
            Cc = email.Cc.Select(PartyText).Where(p => p.Length > 0).ToList();
            Bcc = email.Bcc.Select(PartyText).Where(p => p.Length > 0).ToList();
            Subject = email.Subject.Value ?? string.Empty;
            Body = email.Body.Value ?? string.Empty;
            Date = email.TimeStamp.Value == null ? (DateTimeOffset?)null : email.TimeStamp.Value.Value;
            Attachments = email.Attachments
                .Where(a => a.Data != null && a.Data.Source != null)
                .Select(a => new Attachment(a.Filename.Value ?? "attachment", a.ContentType.Value, a.Data.Source))
                .ToList();
        }

        public string From { get; private set; }

        public IList<string> To { get; private set; }

        public IList<string> Cc { get; private set; }

        public IList<string> Bcc { get; private set; }

        public string Subject { get; private set; }

        public string Body { get; private set; }

        public DateTimeOffset? Date { get; private set; }

        public IList<Attachment> Attachments { get; private set; }

        /// <summary>
        /// "Name &lt;identifier&gt;", or the identifier alone when the party has no name.
        /// </summary>
        private static string PartyText(Party party)
        {
            var identifier = party.Identifier.Value ?? string.Empty;
            var name = party.Name.Value;
            return string.IsNullOrEmpty(name) ? identifier : string.Format("{0} <{1}>", name, identifier);
        }

        public class Attachment
        {
            public Attachment(string fileName, string contentType, Stream content)
            {
                FileName = fileName;
                ContentType = string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType;
                Content = content;
            }

            public string FileName { get; private set; }

            public string ContentType { get; private set; }

            public Stream Content { get; private set; }
        }
    }
}
