namespace WPFComponents.ExportCommands
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using ICommand = System.Windows.Input.ICommand;
    using CommandManager = System.Windows.Input.CommandManager;

    using Data;
    using Data.Models;

    using WPFComponents.ModelPresenter;
    using WPFComponents.Workspace;

    /// <summary>
    /// Writes the given mails (the selected rows of a table) to a folder the user picks, one
    /// .eml file each: the sender, receivers, subject and date as headers, the body as text and
    /// the attachments as attached files. Rows that are not mails are left out.
    /// </summary>
    public class ExportEmailsToFilesCommand : ICommand
    {
        public ProjectState Project { get; set; }

        /// <summary>
        /// Tells that the export was started from a row's context menu rather than the toolbar.
        /// </summary>
        public bool ExportFromRightClick { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return GetMessages(parameter).Any();
        }

        public void Execute(object parameter)
        {
            var messages = GetMessages(parameter).ToList();
            if (messages.Count == 0)
            {
                return;
            }

            using (var dialog = new FolderBrowserDialog { ShowNewFolderButton = true })
            {
                if (dialog.ShowDialog(WorkspaceManager.MainWindowWin32) != DialogResult.OK)
                {
                    return;
                }

                foreach (var message in messages)
                {
                    var path = GetFreePath(dialog.SelectedPath, message.Subject.Value);
                    File.WriteAllText(path, ToEml(message), Encoding.ASCII);
                }
            }
        }

        private static IEnumerable<MailMessage> GetMessages(object parameter)
        {
            var rows = parameter as IEnumerable;
            if (rows == null)
            {
                return Enumerable.Empty<MailMessage>();
            }

            return rows.Cast<object>()
                       .Select(row => row is ModelVM ? ((ModelVM)row).Data : row)
                       .OfType<MailMessage>();
        }

        /// <summary>
        /// A file named after the subject (characters not allowed in file names replaced) that
        /// does not exist yet, e.g. "Meeting.eml", then "Meeting (2).eml".
        /// </summary>
        private static string GetFreePath(string folder, string subject)
        {
            var name = string.IsNullOrWhiteSpace(subject) ? "Mail" : subject.Trim();
            name = Path.GetInvalidFileNameChars().Aggregate(name, (current, c) => current.Replace(c, '_'));
            if (name.Length > 100)
            {
                name = name.Substring(0, 100);
            }

            var path = Path.Combine(folder, name + ".eml");
            for (var i = 2; File.Exists(path); i++)
            {
                path = Path.Combine(folder, string.Format("{0} ({1}).eml", name, i));
            }
            return path;
        }

        /// <summary>
        /// The mail in Internet message format (MIME, all parts base64, text in UTF-8).
        /// </summary>
        internal static string ToEml(MailMessage message)
        {
            var boundary = "----=_Part_" + Guid.NewGuid().ToString("N");
            var eml = new StringBuilder();

            if (message.From.Value != null)
            {
                eml.Append("From: ").Append(EncodeHeader(PartyText(message.From.Value))).Append("\r\n");
            }
            AppendParties(eml, "To", message.To);
            AppendParties(eml, "Cc", message.Cc);
            AppendParties(eml, "Bcc", message.Bcc);
            eml.Append("Subject: ").Append(EncodeHeader(message.Subject.Value ?? string.Empty)).Append("\r\n");
            if (message.TimeStamp.Value != null)
            {
                var date = message.TimeStamp.Value.Value;
                var offset = date.Offset;
                eml.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "Date: {0:ddd, dd MMM yyyy HH:mm:ss} {1}{2:00}{3:00}\r\n",
                                 date, offset < TimeSpan.Zero ? "-" : "+", Math.Abs(offset.Hours), Math.Abs(offset.Minutes));
            }
            eml.Append("MIME-Version: 1.0\r\n");
            eml.Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n");

            eml.Append("--").Append(boundary).Append("\r\n");
            eml.Append("Content-Type: text/plain; charset=utf-8\r\n");
            eml.Append("Content-Transfer-Encoding: base64\r\n\r\n");
            AppendBase64(eml, Encoding.UTF8.GetBytes(message.Body.Value ?? string.Empty));

            foreach (var attachment in message.Attachments)
            {
                var source = attachment.Data.Source;
                if (source == null)
                {
                    continue;
                }

                var fileName = attachment.Filename.Value ?? "attachment";
                var contentType = string.IsNullOrEmpty(attachment.ContentType.Value) ? "application/octet-stream" : attachment.ContentType.Value;
                eml.Append("--").Append(boundary).Append("\r\n");
                eml.Append("Content-Type: ").Append(contentType).Append("; name=\"").Append(EncodeHeader(fileName)).Append("\"\r\n");
                eml.Append("Content-Disposition: attachment; filename=\"").Append(EncodeHeader(fileName)).Append("\"\r\n");
                eml.Append("Content-Transfer-Encoding: base64\r\n\r\n");

                using (var data = new MemoryStream())
                {
                    source.Position = 0;
                    source.CopyTo(data);
                    AppendBase64(eml, data.ToArray());
                }
            }

            eml.Append("--").Append(boundary).Append("--\r\n");
            return eml.ToString();
        }

        private static void AppendParties(StringBuilder eml, string header, IEnumerable<Party> parties)
        {
            var list = parties.Select(PartyText).Where(p => p.Length > 0).ToList();
            if (list.Count > 0)
            {
                eml.Append(header).Append(": ").Append(EncodeHeader(string.Join(", ", list))).Append("\r\n");
            }
        }

        /// <summary>
        /// "Name &lt;identifier&gt;", or the identifier alone when the party has no name.
        /// </summary>
        private static string PartyText(Party party)
        {
            var identifier = party.Identifier.Value ?? string.Empty;
            var name = party.Name.Value;
            return string.IsNullOrEmpty(name) ? identifier : string.Format("{0} <{1}>", name, identifier);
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
