/*
 * Writes one chat as a UTF-8 text file, named after an id, inside a target folder, and creates the
 * folder if it does not exist. The constructor sets the fields, creates the folder and runs
 * Extract at once, so the file exists as soon as the object is built. Any failure is logged and
 * sets _failed, after which Result returns an empty string instead of the path.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Data;
using Data.Models;
using Services.Logger;

namespace Reports.NewDocumentReport.Utils
{
    class ChatExtractor
    {
        /// <summary>
        /// Set by the constructor or by Extract on any exception, and read by Extract and Result.
        /// </summary>
        private bool _failed;

        private readonly Chat _chat;
        private readonly string _targetPath;
        private readonly int _id;

        public ChatExtractor(Chat chat, string targetPath, int id)
        {
            try
            {
                _failed = false;
                _chat = chat;
                _targetPath = targetPath;
                _id = id;

                if (!Directory.Exists(_targetPath))
                {
                    Directory.CreateDirectory(_targetPath);
                }

                Extract();
            }
            catch (Exception e)
            {
                ServiceLog.Error(string.Format("ChatExtractor() : {0}", e.StackTrace));
                _failed = true;
            }
        }

        private void Extract()
        {
            try
            {
                if (_failed)
                {
                    return;
                }

                // Opens the path from Result without appending, so an existing file with the same
                // name is overwritten. Result is read before any failure can happen, so here it
                // still gives the real path.
                using (TextWriter textWriter = new StreamWriter(Result, false, Encoding.UTF8))
                {
                    textWriter.WriteLine(string.Format("Start Time: {0}", _chat.StartTime.Value));
                    textWriter.WriteLine(string.Format("Last Activity: {0}", _chat.LastActivity.Value));
                    // Each participant is written as its identifier, a space and its name, and the
                    // participants are joined with commas.
                    textWriter.WriteLine(string.Format("Participants: {0}", string.Join(", ", _chat.Participants.Select(sv => string.Format("{0} {1}", sv.Identifier.Value, sv.Name.Value)).ToArray())));

                    foreach (var instantMessage in _chat.Messages)
                    {
                        textWriter.WriteLine(string.Format("From: {0}", instantMessage.From.Value));
                        textWriter.WriteLine(string.Format("TimeStamp: {0}", instantMessage.TimeStamp.Value));
                        textWriter.WriteLine(string.Format("Source Application: {0}", instantMessage.SourceApplication.Value));
                        // The attachment line appears only when a message has an attachment, and
                        // only the attachment's file name is written.
                        if (instantMessage.Attachment.Value != null)
                        {
                            textWriter.WriteLine(string.Format("Attachment: {0}", instantMessage.Attachment.Value.Filename));
                        }

                        textWriter.WriteLine(string.Format("Body:{0}{1}", Environment.NewLine, instantMessage.Body.Value));

                        // A dashed line closes every message block.
                        textWriter.WriteLine("-----------------------------");
                    }
                }
            }
            catch (Exception e)
            {
                ServiceLog.Error(string.Format("ChatExtractor.Extract() : {0}", e.StackTrace));
                _failed = true;
            }
        }

        private string FileName
        {
            get
            {
                return String.Format("chat-{0}.txt", _id);
            }
        }

        /// <summary>
        /// Full path of the written file, or String.Empty once the constructor or Extract has
        /// failed, so callers can test for an empty string to detect failure.
        /// </summary>
        public string Result
        {
            get
            {
                if (_failed)
                {
                    return String.Empty;
                }

                return Path.Combine(_targetPath, FileName);
            }
        }
    }
}
