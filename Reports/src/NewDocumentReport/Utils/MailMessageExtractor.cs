/*
 * Exports an email or MMS message into a folder tree built from the message's categorizing
 * property values. Each attachment is saved as its own file, and for emails only the message
 * itself is saved as mes-{id}.eml. All the work happens in the constructor, and errors are logged
 * and recorded in _failed instead of being thrown. Afterwards EmailFilePath gives the message file
 * path and AttachmentsResult gives the attachment paths in the order they were written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Resources;
using Data;
using Data.Models;
using ReportBase.Utils.Extractors;
using Services.Helpers;
using Services.Logger;
using Utils.Streams;

namespace Reports.NewDocumentReport.Utils
{
    internal class MailMessageExtractor
    {
        private readonly List<string> _attachmentsResult = new List<string>();
        private readonly string _attachmentsPath;
        private readonly int _id;
        private readonly bool _failed;
        private readonly string _extractionPath;
        private readonly bool _isEmail;
        private readonly string[] _categorizedProperties;

        public MailMessageExtractor(MailMessage email, string targetPath, int id)
        {
            _failed = false;

            _isEmail = email is Email;
            _id = id;

            // String array representing the owners subject categories
            try
            {
                _categorizedProperties = _isEmail ?
                    PropertiesCategorizationManager.GetCategorizingPropertyName(typeof (Email)) :
                    PropertiesCategorizationManager.GetCategorizingPropertyName(typeof (MMS));

                var values = _isEmail
                    ? PropertiesCategorizationManager.GetPropertyStringValues((Email) email, _categorizedProperties)
                    : PropertiesCategorizationManager.GetPropertyStringValues((MMS) email, _categorizedProperties);

                // Each non-empty category value adds one nested folder under targetPath, with
                // invalid path characters replaced by underscores; the values Inbox, empty and
                // Work give targetPath/Inbox/Work.
                _extractionPath = values.Where(c => !string.IsNullOrEmpty(c)).Aggregate(targetPath,
                    (current, cat) => Path.Combine(current, PathHelper.ReplaceInvalidChars(cat, '_')));

                if (!Directory.Exists(_extractionPath))
                {
                    Directory.CreateDirectory(_extractionPath);
                }

                // The attachment folder sits beside the message file, is named after the id, and
                // is created only when there is at least one attachment.
                _attachmentsPath = Path.Combine(_extractionPath, string.Format("att_mes_{0}", _id));

                if (email.Attachments.Any())
                {
                    if (!Directory.Exists(_attachmentsPath))
                    {
                        Directory.CreateDirectory(_attachmentsPath);
                    }

                    var attIdx = 0;
                    foreach (var attachment in email.Attachments)
                    {
                        // Passes true to GetSafeFileName when the combined path is longer than 256
                        // characters.
                        var largePath = attachment.Filename.HasContent && Path.Combine(_attachmentsPath, attachment.Filename.Value).Length > 256;
                        // Unnamed attachments get a localized base name plus a counter that only
                        // unnamed attachments advance: the first one ends in _1 and the second in
                        // _2.
                        var filename = attachment.Filename.HasContent ? PathHelper.GetSafeFileName(_attachmentsPath, attachment.Filename.Value, largePath) : string.Concat(ResourceService.GetString("MailMessageAttachment"), "_", (attIdx += 1));
                        var path = Path.Combine(_attachmentsPath, filename);
                        using (var fileStream = File.OpenWrite(path))
                        {
                            try
                            {
                                // Data is copied only when a source exists and its size is above
                                // zero; otherwise the file stays empty. In either case the path is
                                // still recorded.
                                if (attachment.Data != null && attachment.Data.Source != null && attachment.Data.Source.LengthMB > 0)
                                {
                                    StreamUtil.CopyToStream(attachment.Data.Source, fileStream);
                                }
                            }

                            catch (Exception e)
                            {
                                // A failed copy is logged, but it neither stops the loop nor sets
                                // _failed.
                                ServiceLog.Error(e);
                            }
                        }
                        _attachmentsResult.Add(path);
                    }
                }
            }
            catch (Exception e)
            {
                ServiceLog.Error(string.Format("MailMessageExtractor(): {0}", e.StackTrace));
                _failed = true;
            }

            // This runs even after the try block failed, and a failed save also sets _failed.
            // It is skipped when _extractionPath was never set.
            if (_isEmail && _extractionPath != null)
            {
                var exportMessageData = new ExportMessageData((Email)email);

                var success = CreateMailExtension.SaveMail(exportMessageData, Path.Combine(_extractionPath, string.Format("mes-{0}.eml", _id)));
                _failed = _failed || !success;
            }
        }

        public string FileName
        {
            get
            {
                return string.Format("mes-{0}.eml", _id);
            }
        }

        /// <summary>
        /// Falls back to the bare file name when the category folder was never set because the
        /// constructor failed before that point.
        /// </summary>
        public string EmailFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_extractionPath))
                {
                    return this.FileName;
                }

                return Path.Combine(_extractionPath, this.FileName);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, and it holds every attachment path that was opened,
        /// including empty files.
        /// </summary>
        public List<string> AttachmentsResult
        {
            get
            {
                return _attachmentsResult;
            }
        }
    }
}
