/*
 * Produces a spreadsheet of chats with one row per instant message that the exclusion manager does
 * not exclude, and a single chat-only row for a chat left with no messages. HasContent must run
 * first: it sets the number of attachment columns. GetColumns uses that number to emit the
 * attachment headers, and GetRows uses it to pad each row. Every row begins with the chat cells
 * from CreateBasicChatRow. Message rows then add message cells, attachment cells from
 * GetAttachments, and finally the message's deleted state and bookmark note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Fields;
using Data.Models;
using Logic.Services.Reports;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;
using SaveLinksHelper = ReportBase.ReportSet.SaveLinksHelper;
using Services.Logger;
using Zalvetor.Common.Services.Infrastructure;
using System.IO;
using WPFComponents.ModelPresenter.Chat;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// Binds the sheet to the Chat model; the columns and rows below are all derived from Chat and
    /// its InstantMessage items.
    /// </summary>
    [ModelTable(typeof (Chat))]
    public class ChatModelSheet : ModelSheet<Chat>
    {
        /// <summary>
        /// Number of attachment columns, computed in HasContent and zero until it runs. It is the
        /// largest Attachments count of any message, plus one slot if any message has a single
        /// Attachment.
        /// </summary>
        int _attachmentsCount;
        /// <summary>
        /// Resolved once when the sheet is constructed and used by GetRows to drop excluded
        /// messages.
        /// </summary>
        private readonly ExclusionManager _exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;
        public override Func<Set, IEnumerable<Chat>> ExtractionFunction
        {
            get { return set => set.Get<Chat>(); }
        }

        public override IEnumerable<Chat> DefaultOrder(IEnumerable<Chat> items)
        {
            // Sorts chats ascending by start time, reading StartTime.Value directly.
            return items.OrderBy(i => i.StartTime.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            // These eleven chat headers line up one-to-one with the eleven cells that
            // CreateBasicChatRow adds. Each date header takes a RealDateTimeCellValue, and the
            // time header after it takes a UtcCellValue.
            yield return new StringColumn(String.Format("{0} {1}", ResourceService.GetString("Model_Chat"), "#"));
            yield return new StringColumn(ResourceService.GetString("GlobalIdentifier"));
            yield return new DateTimeColumn(String.Format("{0}: {1}", ResourceService.GetString("ChatStartTime"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(String.Format("{0}: {1}", ResourceService.GetString("ChatStartTime"), ResourceService.GetString("GlobalTime")));
            yield return new DateTimeColumn(String.Format("{0}: {1}", ResourceService.GetString("ChatLastActivity"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(String.Format("{0}: {1}", ResourceService.GetString("ChatLastActivity"), ResourceService.GetString("GlobalTime")));
            yield return new StringColumn(ResourceService.GetString("ChatParticipants"));
            yield return new StringColumn(ResourceService.GetString("ChatAttachmentCount"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(String.Format("{0} - {1}", ResourceService.GetString("GlobalDeleted"), ResourceService.GetString("Model_Chat")));
            yield return new BigStringColumn(String.Format("{0} - {1}", ResourceService.GetString("EntityBookmarkBookmarkNote"), ResourceService.GetString("Model_Chat")));

            // These twelve message headers match the twelve cells that GetRows adds right after
            // the chat cells.
            yield return new StringColumn(String.Format("{0} {1}", ResourceService.GetString("Model_InstantMessage"), "#"));
            yield return new StringColumn(ResourceService.GetString("GlobalFrom"));
            yield return new StringColumn(ResourceService.GetString("GlobalTo"));
            yield return new BigStringColumn(ResourceService.GetString("InstantMessageBody"));
            yield return new StringColumn(ResourceService.GetString("GlobalStatus"));
            yield return new StringColumn(ResourceService.GetString("GlobalLocation"));
            yield return new DateTimeColumn(String.Format("{0}: {1}", ResourceService.GetString("GlobalTimestamp"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(String.Format("{0}: {1}", ResourceService.GetString("GlobalTimestamp"), ResourceService.GetString("GlobalTime")));
            yield return new DateTimeColumn(String.Format("{0}: {1}", ResourceService.GetString("InstantMessageDelivered"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(String.Format("{0}: {1}", ResourceService.GetString("InstantMessageDelivered"), ResourceService.GetString("GlobalTime")));
            yield return new DateTimeColumn(String.Format("{0}: {1}", ResourceService.GetString("SMSStatusRead"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(String.Format("{0}: {1}", ResourceService.GetString("SMSStatusRead"), ResourceService.GetString("GlobalTime")));

            // Emits one header per attachment slot; for example, _attachmentsCount of 3 yields
            // attachment #1, #2 and #3.
            for (int i = 1; i <= _attachmentsCount; i++)
                yield return new StringColumn(String.Format("{0} #{1}", ResourceService.GetString("MailMessageAttachment"), i));
            yield return new StringColumn(String.Format("{0} - {1}", ResourceService.GetString("GlobalDeleted"), ResourceService.GetString("Model_InstantMessage")));
            yield return new BigStringColumn(String.Format("{0} - {1}", ResourceService.GetString("EntityBookmarkBookmarkNote"), ResourceService.GetString("Model_InstantMessage")));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            foreach (var chat in set.Get<Chat>())
            {
                // Excluded messages are removed before sorting by timestamp. The array index
                // therefore numbers only the messages that are shown.
                var messages = chat.Messages.Where(m => !_exclusionManager.IsExcluded(m)).OrderBy(m => m.TimeStamp.Value).ToArray();
                // A chat whose messages were all excluded, or that had none, still gets a row, but
                // that row carries only the chat cells.
                if (messages.Length == 0)
                    yield return CreateBasicChatRow(chat);
                else
                {
                    for (var i = 0; i < messages.Length; i++)
                    {
                        var message = messages[i];
                        // The message's 1-based position in the sorted array goes into the first
                        // cell; chat-only rows have 0 there.
                        ModelRow row = CreateBasicChatRow(chat, i + 1, message);
                        row.AddCells(
                            new StringCellValue(message.Id),
                            new StringCellValue(message.From),
                            new StringCellValue(FormatParties(message.To)),
                            new StringCellValue(message.Body),
                            new StringCellValue(message.Status),
                            new StringCellValue(message.Position),
                            new RealDateTimeCellValue(message.TimeStamp.Value),
                            new UtcCellValue(message.TimeStamp.Value),
                            new RealDateTimeCellValue(message.DateDelivered.Value),
                            new UtcCellValue(message.DateDelivered.Value),
                            new RealDateTimeCellValue(message.DateRead.Value),
                            new UtcCellValue(message.DateRead.Value));
                        // The result is null when the message has no attachments or when reading
                        // them failed, so both checks below handle null.
                        var attachments = GetAttachments(message);
                        // A message with fewer attachments than the column count gets empty cells
                        // for the remaining columns, so the deleted and bookmark cells stay under
                        // their own headers.
                        if (attachments != null && attachments.Length > 0)
                            row.AddCells(attachments);
                        // Example: with three attachment columns, a message with one attachment
                        // gets two empty cells and a null result gets three.
                        for (var k = attachments == null ? 0 : attachments.Length; k < _attachmentsCount; k++)
                            row.AddCells(StringCellValue.Empty);
                        // With no Report attached, the full deleted state is shown.
                        row.AddCells(new DeletedStateCellValue(message.Deleted, Report == null || Report.ShowFullDeletedState),
                            new EntityBookmarkInfoCellValue(message));
                        yield return row;
                    }
                }
            }
        }





        /// <summary>
        /// Gathers the single Attachment first and then the Attachments collection, and makes one
        /// cell for each. A cell is a hyperlink when SaveLinksHelper knows a saved path and the
        /// attachment has data; otherwise it is plain text.
        /// </summary>
        public static ICellValue[] GetAttachments(InstantMessage message)
        {
            try
            {
                var cells = new List<ICellValue>();
                var attachments = new List<Attachment>();
                if (message.Attachment.HasContent)
                    attachments.Add(message.Attachment.Value);

                if (message.Attachments.HasContent && message.Attachments.Count() > 0)
                {
                    attachments.AddRange(message.Attachments);    
                }

                foreach (var a in attachments)
                {
                    ServiceLog.Debug(string.Format("Parsing attachment: {0}, hasData: {1}, name: {2}", a.Id, a.Data.HasContent, a.Filename.Value));

                    // Item2 of the returned tuple is used as the saved file path; a null result
                    // means no saved copy.
                    var attachmentFile = SaveLinksHelper.Helper.GetPath(a.Id);
                    var attachmentFileName = a.Filename.Value;
                    // The display name is the saved file's name when there is a saved copy, and
                    // otherwise the localized attachment label. The attachment's own Filename is
                    // used only when that chosen name is empty.
                    var fileName = attachmentFile != null ? Path.GetFileName(attachmentFile.Item2) : ResourceService.GetString("MailMessageAttachment");
                    if (!string.IsNullOrEmpty(fileName))
                        attachmentFileName = fileName;

                    var attachmentFilePath = attachmentFile != null ? attachmentFile.Item2 : "";
                    if (!string.IsNullOrEmpty(attachmentFilePath) && a.Data.HasContent)
                        cells.Add(new HyperlinkCellValue(attachmentFileName, attachmentFilePath));
                    else
                        cells.Add(new StringCellValue((object)attachmentFileName));
                }

                // Returns null rather than an empty array when there is nothing to show.
                return cells.Count > 0 ? cells.ToArray() : null;

            }
            catch (Exception e)
            {
                // Any exception logs only the stack trace and falls through to return null.
                // GetRows then pads that message's attachment slots with empty cells.
                ServiceLog.Error(String.Format("ChatModelSheet.GetAttachments() : {0}", e.StackTrace));
            }
            return null;
        }

        /// <summary>
        /// Called with its defaults, this gives a chat-only row with index 0 and a null message.
        /// The row is created with both the chat and the message it represents.
        /// </summary>
        private ModelRow CreateBasicChatRow(Chat chat, int chatIndex = 0, InstantMessage message = null)
        {
            var row = new ModelRow(chat, message);
            row.AddCells(
                new NumericCellValue(chatIndex),
                new StringCellValue(chat.Id),
                new RealDateTimeCellValue(chat.StartTime.Value),
                new UtcCellValue(chat.StartTime.Value),
                new RealDateTimeCellValue(chat.LastActivity.Value),
                new UtcCellValue(chat.LastActivity.Value),
                new StringCellValue(FormatParties(chat.Participants)),
                new StringCellValue(ChatModelVM.GetAttachmentCount(chat)),
                new StringCellValue(chat.Source),
                new DeletedStateCellValue(chat.Deleted, Report == null || Report.ShowFullDeletedState),
                new EntityBookmarkInfoCellValue(chat));
            return row;
        }

        /// <summary>
        /// Joins parties with ", ". Null parties and parties with neither identifier nor name are
        /// skipped.
        /// </summary>
        private static string FormatParties(IEnumerable<Party> peeps)
        {
            // Each party is written as identifier, a space, then name, and the space appears only
            // when an identifier exists. For example, identifier "id1" with name "Ann" gives "id1
            // Ann", and name-only "Bob" gives "Bob", so the result is "id1 Ann, Bob".
            return string.Join(", ", peeps.Where(p => p != null && (p.Identifier.HasContent || p.Name.HasContent)).Select(p => string.Format("{0}{1}{2}", p.Identifier.Value ?? "", p.Identifier.HasContent ? " " : "", p.Name.Value ?? "")).ToArray());
        }

        /// <summary>
        /// Besides reporting whether chats exist, this sets _attachmentsCount, which GetColumns and
        /// GetRows depend on, so it must be called before them.
        /// </summary>
        public override bool HasContent(Set set)
        {
            bool res = set.HasData<Chat>();
            if (res)
            {
                var chats = set.Get<Chat>();
                // Takes the largest Attachments count over all messages of all chats; chats
                // without messages count as 0.
                _attachmentsCount = chats
                    .Max(i => i.Messages == null || i.Messages.Count <= 0
                        ? 0
                        : i.Messages.Max(m => m.Attachments == null ? 0 : m.Attachments.Count));
                // Adds one slot when any message carries the single Attachment. For example, a
                // maximum of 2 in the collection plus a single attachment gives 3 columns, enough
                // for GetAttachments to return both kinds together.
                _attachmentsCount += chats.Any(c => c.Messages.Any(m => m.Attachment.HasContent)) ? 1 : 0;
            }
            return res;
        }

        /// <summary>
        /// The sheet title is the localized plural name for chats.
        /// </summary>
        public override string Title { get { return ResourceService.GetString("DataModelsChatPlural"); } }
    }
}
