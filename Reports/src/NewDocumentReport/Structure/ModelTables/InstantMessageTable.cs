/*
 * Lays out instant messages in a report table in one of two shapes, chosen by GetColumns. Inner
 * tables with the simple structure get a single column, whose cell stacks a header line, the body,
 * attachments, status and delivery times. Every other table gets separate columns for sender,
 * recipients, timestamps, content and deleted state, plus counter and source application in outer
 * tables. Both shapes use GetAttachmentsTable, which packs attachments into a grid: six per row in
 * the single column and four in the content column. Reorder puts messages oldest first. For outer
 * tables, GetAfterHeaderElement adds an element built from every sender and recipient.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Common.Resources;
using Data.Files;
using Data.Models;
using ReportBase.ReportSet.SaveLinksHelper;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.Utils;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(InstantMessage))]
    class InstantMessageTable : ModelTable<InstantMessage>
    {
        /// <summary>
        /// Single-column layout where every message becomes one cell built by GetValue, under an
        /// empty header with width 0.
        /// </summary>
        public class InstantMessageColumn : TableColumn<InstantMessage, IElement>
        {
            public InstantMessageColumn(string title)
                : base("", GetValue, 0)
            {
            }

            /// <summary>
            /// Builds one vertical stack per message. It starts with a bold, light-gray highlighted
            /// header line, then the body at size 12 and the attachment grid. Gray size-9 lines for
            /// status, delivery time and read time follow. A small blank spacer ends the stack,
            /// which separates consecutive messages.
            /// </summary>
            private static IElement GetValue(InstantMessage message)
            {
                Stack stack = new Stack(Stack.OrientationType.Vertical);

                StringBuilder sb = new StringBuilder();
                if (message.TimeStamp.HasContent)
                {
                    sb.Append(message.TimeStamp.Value);
                }
                // The sender part is the identifier followed by the name in brackets, or the name
                // alone when there is no identifier. For example, timestamp T, identifier A and
                // name Ann give "T, A (Ann)". The comma is added only when a timestamp came first.
                if(message.From.HasContent)
                {
                    if(sb.Length > 0)
                    {
                        sb.Append(", ");
                    }
                    if(message.From.Value.Identifier.HasContent)
                    {
                        sb.Append(message.From.Value.Identifier);
                    }
                    if(message.From.Value.Name.HasContent)
                    {
                        sb.AppendFormat(" {0}{1}{2}", message.From.Value.Identifier.HasContent ? "(" : "", message.From.Value.Name, message.From.Value.Identifier.HasContent ? ")" : "");
                    }
                }
                if (message.To.HasContent)
                {
                    // The arrow is written whenever recipients exist, even with no timestamp or
                    // sender before it. Each recipient with content is preceded by a space. When
                    // that recipient also has an identifier, its name follows in brackets.
                    sb.Append(" =>");
                    foreach(Party party in message.To.Items)
                    {
                        if(party.HasContent)
                        {
                            sb.Append(" ");
                            if (party.Identifier.HasContent)
                            {
                                sb.Append(party);
                            }
                            if (party.Name.HasContent)
                            {
                                sb.AppendFormat(" {0}{1}{2}", party.Identifier.HasContent ? "(" : "", party.Name, party.Identifier.HasContent ? ")" : "");
                            }
                        }
                    }
                }
                // Only the Deleted state is marked; any other state adds nothing to the header.
                if (message.Deleted == DeletedState.Deleted)
                {
                    sb.Append(", ");
                    sb.Append(ResourceService.GetString("GlobalDeleted"));
                }
                if (message.Position.HasContent)
                {
                    // A comma, the localized location label and a colon come before the position
                    // value.
                    sb.AppendFormat(", {0}:{1}", ResourceService.GetString("GlobalLocation"), message.Position);
                }

                IElement head = new PairStringElement("", sb.ToString())
                    {
                        BoldContent = true,
                        HighlightColor = Color.LightGray,
                        IsHighlighted = true
                    };
                stack.Add(head);

                if(message.Body.HasContent)
                {
                    stack.Add(new PairStringElement("", message.Body) { Size = 12 });
                }

                // GetAttachmentsTable also returns null when it collects nothing, so its result is
                // checked before it is added.
                if(message.Attachment.HasContent || message.Attachments.HasContent)
                {
                    IElement attachmentTable = GetAttachmentsTable(message);
                    if (attachmentTable != null)
                    {
                        stack.Add(attachmentTable);
                    }
                }
                // Drafts get no status line.
                if(message.Status.HasContent && message.Status.Value != MessageStatus.Draft)
                {
                    PairStringElement status = new PairStringElement(ResourceService.GetString("GlobalStatus"),
                            message.Status.Value.ToLocalizedString(),
                            message.Status) { Color = Color.Gray, Size = 9 };
                    stack.Add(status);
                }
                if (message.DateDelivered.HasContent)
                {
                    PairStringElement delivered = new PairStringElement(ResourceService.GetString("InstantMessageDelivered"),
                            message.DateDelivered.Value,
                            message.DateDelivered) { Color = Color.Gray, Size = 9 };
                    stack.Add(delivered);
                }
                if (message.DateRead.HasContent)
                {
                    PairStringElement read = new PairStringElement(ResourceService.GetString("SMSStatusRead"),
                            message.DateRead.Value,
                            message.DateRead) { Color = Color.Gray, Size = 9 };
                    stack.Add(read);
                }

                stack.Add(new StringElement(" ") { Size = 5});
                return stack;
            }

            /// <summary>
            /// Returns null for a null message or for one with no attachments. Otherwise it returns
            /// a grid of maxColumnsNumber equal columns, each 1/maxColumnsNumber of the width,
            /// filled row by row. For example, 6 columns give widths of 1/6 each.
            /// </summary>
            public static IElement GetAttachmentsTable(InstantMessage message, int maxColumnsNumber = 6)
            {
                if (message == null)
                {
                    return null;
                }
                if (!(message.Attachment.HasContent || message.Attachments.HasContent))
                {
                    return null;
                }

                // The single Attachment comes first, followed by the Attachments collection.
                List<Attachment> attachments = new List<Attachment>();
                if (message.Attachment.HasContent)
                {
                    attachments.Add(message.Attachment.Value);
                }

                if (message.Attachments.HasContent)
                {
                    attachments.AddRange(message.Attachments);
                }

                if (!attachments.Any())
                {
                    return null;
                }

                int maxCount = maxColumnsNumber;
                double thWidth = 1.0 / maxCount;

                List<double> widths = new List<double>();
                for (int i = 0; i < maxCount; i++)
                {
                    widths.Add(thWidth);
                }

                Grid grid = new Grid(new ColumnDefs(widths.ToArray()), new Row[0]);

                int counter = 0;
                List<Attachment> toTake = new List<Attachment>();
                toTake.AddRange(attachments.Take(maxCount));
                // Each pass fills one row from the current batch of up to maxCount attachments.
                // With 8 attachments and 6 columns, the first row is full, counter becomes 1, and
                // the next batch is Skip(6).Take(6), which holds two items. That second row gets 4
                // empty cells of padding and the loop stops. With exactly 6 attachments, the next
                // batch is empty and the loop ends after one row.
                while (toTake.Count > 0)
                {
                    Row row = new Row();

                    foreach (var attachment in toTake)
                    {
                        Stack stack = new Stack(Stack.OrientationType.Vertical);
                        var thumb = Helper.GetThumbnailPath(attachment.Id);
                        var original = Helper.GetPath(attachment.Id);
                        // A 50 by 50 thumbnail is added only when the first item of the thumbnail
                        // path is non-empty. It links to the second item of the original path, or
                        // to an empty string when there is no original.
                        if (thumb != null && !string.IsNullOrEmpty(thumb.Item1))
                        {
                            var img = new ImageSrc(thumb.Item2, thumb.Item1 ?? "", 50, 50);
                            stack.Add(new ExternalReference(img, original != null ? original.Item2 : "", true));
                        }
                        if (original != null && !string.IsNullOrEmpty(original.Item1))
                        {
                            // The link text falls back from the file name to the content type.
                            // With neither, no text link is added.
                            string name;
                            if (attachment.Filename.HasContent)
                            {
                                name = attachment.Filename.Value;
                            }
                            else if (attachment.ContentType.HasContent)
                            {
                                name = attachment.ContentType.Value;
                            }
                            else
                            {
                                name = "";
                            }
                            if (!string.IsNullOrEmpty(name))
                            {
                                var str = new StringElement(name);
                                stack.Add(new ExternalReference(str, original.Item2, true));
                            }
                        }

                        // A cell that got neither image nor name still takes its place as an empty
                        // element, so the columns stay aligned.
                        if (stack.Count > 0)
                        {
                            row.Add(stack);
                        }
                        else
                        {
                            row.Add(StringElement.Empty);
                        }
                    }

                    // A short row marks the last batch: it is padded to the full column count, and
                    // the loop ends without fetching more.
                    int rest = maxCount - row.Count;
                    if (rest > 0)
                    {
                        for (int i = 0; i < rest; i++)
                        {
                            row.Add(StringElement.Empty);
                        }
                        grid.Add(row);
                        break;
                    }

                    grid.Add(row);
                    counter++;

                    toTake.Clear();
                    toTake.AddRange(attachments.Skip(counter * maxCount).Take(maxCount));
                }

                return grid;
            }
        }

        /// <summary>
        /// Inner tables with the simple structure get only the single message column. Otherwise the
        /// counter and source application columns appear only in outer tables, followed by sender,
        /// recipients, timestamps, content and deleted state.
        /// </summary>
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            if (IsInnerTable && UseSimpleStructure)
            {
                yield return new InstantMessageColumn("");
            }
            else
            {
                if(!IsInnerTable)
                {
                    yield return new CounterColumn(StartIndex);
                    string title1 = ResourceService.GetString("InstantMessageSourceApplication");
                    yield return new TableColumn<InstantMessage, StringElement>(title1, (s => new StringElement(s.SourceApplication)), 90, true);
                }
                string title2 = ResourceService.GetString("GlobalFrom");
                // From.Value is wrapped in a one-item array so the sender goes through the same
                // party rendering as the recipients.
                yield return new TableColumn<InstantMessage, IElement>(title2, s => StructureHelper.GetPartiesElement(new[] { s.From.Value }, true), 120);

                string title3 = ResourceService.GetString("GlobalTo");
                yield return new TableColumn<InstantMessage, IElement>(title3, (s => StructureHelper.GetPartiesElement(s.To, true)), 120);

                yield return new TableColumn<InstantMessage, IElement>(ResourceService.GetString("GlobalAllTimeStamps"), GetTimestamps, 140);
                yield return new TableColumn<InstantMessage, IElement>(ResourceService.GetString("GlobalContent"), GetContent, 0);
                yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState, 0);
            }
        }

        /// <summary>
        /// Oldest first: messages are sorted by TimeStamp.Value in ascending order.
        /// </summary>
        public override IEnumerable<InstantMessage> Reorder(IEnumerable<InstantMessage> items)
        {
            return items.OrderBy(i => i.TimeStamp.Value);
        }

        /// <summary>
        /// Inner tables return null. For outer tables, every recipient and every sender of every
        /// message go into one list, duplicates included. That list is handed to
        /// StructureHelper.GetInferredWarning, and the element it returns is shown after the
        /// header.
        /// </summary>
        public override IElement GetAfterHeaderElement(IEnumerable<InstantMessage> items)
        {
            if (IsInnerTable)
            {
                return null;
            }
            var parties = new List<Party>();
            parties.AddRange(items.SelectMany(m => m.To));
            parties.AddRange(items.Select(m => m.From.Value));
            return StructureHelper.GetInferredWarning(parties);
        }

        /// <summary>
        /// Returns an empty element when there is no position. Otherwise it returns a horizontal
        /// row of label, position text and map link, with the position address in red beneath it
        /// when one is present.
        /// </summary>
        private static IElement GetPosition(InstantMessage message)
        {
            if (!message.Position.HasContent)
            {
                return StringElement.Empty;
            }
            var positionStack = new Stack(Stack.OrientationType.Horizontal,
                                          new Strong(string.Format("{0}: ", ResourceService.GetString("LocationPosition"))),
                                          new StringElement(message.Position.ToString()),
                                          LocationUtils.GetGoogleMapsLink(message.Position.Value));
            if (!message.PositionAddress.HasContent)
            {
                return positionStack;
            }
            return new Stack(Stack.OrientationType.Vertical, positionStack, new StringElement(message.PositionAddress, Color.Red));
        }

        /// <summary>
        /// Stacks the subject and the body as titled pairs, then a four-column attachment grid,
        /// then the position block. Any part without content is left out, so a message with none of
        /// them yields an empty stack.
        /// </summary>
        private static IElement GetContent(InstantMessage message)
        {
            var elements = new Stack(Stack.OrientationType.Vertical);
            if (message.Subject.HasContent)
            {
                elements.Add(new PairStringElement(ResourceService.GetString("EmailSubject"), message.Subject) { CaptionAsTitle = true });
            }
            if (message.Body.HasContent)
            {
                elements.Add(new PairStringElement(ResourceService.GetString("InstantMessageBody"), message.Body) { CaptionAsTitle = true });
            }
            IElement attachmentTable = InstantMessageColumn.GetAttachmentsTable(message, 4);
            if (attachmentTable != null)
            {
                elements.Add(attachmentTable);
            }

            if (message.Position.HasContent)
            {
                elements.Add(GetPosition(message));
            }

            return elements;
            
        }

        /// <summary>
        /// Collects up to three labeled times: timestamp, delivered and read. With none of them,
        /// the cell gets an empty string element instead of an empty list.
        /// </summary>
        private static IElement GetTimestamps(InstantMessage message)
        {
            var elements = new List<PairStringElement>();

            if (message.TimeStamp.HasContent)
            {
                elements.Add(new PairStringElement(ResourceService.GetString("GlobalTimestamp"), message.TimeStamp.ToString()));
            }

            if (message.DateDelivered.HasContent)
            {
                elements.Add(new PairStringElement(ResourceService.GetString("InstantMessageDelivered"), message.DateDelivered.ToString()));
            }
            if (message.DateRead.HasContent)
            {
                elements.Add(new PairStringElement(ResourceService.GetString("SMSStatusRead"), message.DateRead.ToString()));
            }
            if (elements.Any())
            {
                return new ListOfPairStringElement(elements.ToArray());
            }
            return new StringElement("");
        }
    }
}
