/*
 * Builds the report table for Email items in one of two layouts. GetColumns always starts with a
 * counter column and ends with a deleted column. Between them it puts either three simple columns
 * (parties, content, other), filled per message by the static helpers below, or a single
 * MailMessageColumn that stacks a header, a recipients grid and a body for each message. Both
 * layouts look up saved files for a message and its attachments through
 * SaveLinksHelper.Helper.GetPath: the tuple's second item gives the file path used for names and
 * links, and its first item feeds the MD5 hash. The per-mail line limit reaches the static cell
 * builders through static fields, so the columns must be enumerated before any cell is rendered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Web;
using System.Web.Util;
using ReportBase.ReportSet.SaveLinksHelper;
using SaveLinksHelper = ReportBase.ReportSet.SaveLinksHelper;
using Common.Resources;
using Data.Fields;
using Data.Models;
using Data.Store;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Generators;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Columns;
using Reports.Utils;
using Services.Logger;
using Utils.Types;
using UsersUtil.HTML;
using System.Drawing.Imaging;
using Reports.NewDocumentReport.Elements.Specialized;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    /// <summary>
    /// Table for Email items. The attribute and the generic base both name Email, and the columns
    /// below take MailMessage, so the cell builders also handle other message types such as MMS.
    /// </summary>
    [ModelTableAttribute(typeof(Email))]
    internal class EmailTable : ModelTable<Email>
    {
        /// <summary>
        /// Line limit read by GetMessageContent. It is static, so it is shared by every EmailTable
        /// and holds whatever the last GetColumns enumeration stored; zero means no truncation.
        /// </summary>
        private static int _linesLimit;

        /// <summary>
        /// Lazy iterator: the counter column is yielded before _linesLimit is stored, so the limit
        /// is only set once the caller enumerates past the first column.
        /// </summary>
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            yield return new CounterColumn(StartIndex);
            // With no Report, the limit falls back to 0, which turns truncation off in
            // GetMessageContent.
            _linesLimit = Report != null ? (int)Report.NumberOfLinesPerMail : 0;
            // Simple structure gives three plain columns; otherwise one composite
            // MailMessageColumn draws the whole message.
            if (UseSimpleStructure)
            {
                foreach (var col in GetWordMailMessageColumns(StartIndex))
                {
                    yield return col;
                }
            }
            else
            {
                // Same line-limit fallback as above. Categorization is on only when a Report
                // exists and does not disable it, so a null Report shows account, folder and
                // source badges in the header.
                yield return new MailMessageColumn(Report != null ? (int)Report.NumberOfLinesPerMail : 0, Report == null ? false : !Report.DisableCategorization);
            }
            // Without a Report, the deleted column defaults to showing the full deleted state.
            yield return new DeletedColumn(Report != null ? Report.ShowFullDeletedState : true);
        }

        /// <summary>
        /// Newest messages first. TimeStamp.Value is read for every item, so each item needs a
        /// timestamp value.
        /// </summary>
        public override IEnumerable<Email> Reorder(IEnumerable<Email> items)
        {
            return items.OrderByDescending(i => i.TimeStamp.Value);
        }

        /// <summary>
        /// Collects every sender and every To recipient across all items into one list, duplicates
        /// included. StructureHelper turns that list into the element shown after the header; Cc
        /// and Bcc parties are not included.
        /// </summary>
        public override IElement GetAfterHeaderElement(IEnumerable<Email> items)
        {
            List<Party> parties = new List<Party>();
            parties.AddRange(items.Select(i => i.From.Value));
            parties.AddRange(items.SelectMany(i => i.To));
            return StructureHelper.GetInferredWarning(parties);
        }

        /// <summary>
        /// Three columns for the simple layout: parties at width 200, content with no width given,
        /// and other details at width 170. Each column maps a MailMessage to its element through
        /// the static builder named here.
        /// </summary>
        public static IEnumerable<ITableColumn> GetWordMailMessageColumns(int startIndex,bool isEmail=true, string reportPath = null)
        {
            yield return new TableColumn<MailMessage, Stack>(
                ResourceService.GetString("SMSParties"),
                GetPartiesColumnContent,
                200);

            yield return new TableColumn<MailMessage, ListOfPairStringElement>(
                ResourceService.GetString("GlobalContent"),
                GetMessageContent);

            yield return new TableColumn<MailMessage, ListOfPairStringElement>(
                ResourceService.GetString("GlobalOther"),
                GetOther,
                170);
        }

        /// <summary>
        /// Vertical stack with a bold timestamp label, the timestamp split over two lines, then the
        /// labelled party blocks from GetParties.
        /// </summary>
        private static Stack GetPartiesColumnContent(MailMessage message)
        {
            List<IElement> partiesElements = new List<IElement>
            {
                new Strong(ResourceService.GetString("GlobalTimestamp") + ":"),
                new TwoLinesTimeStampElement(message.TimeStamp.Value)
            };

            partiesElements.AddRange(GetParties(message));            
            return new Stack(Stack.OrientationType.Vertical, partiesElements.ToArray());
        }

        /// <summary>
        /// Emits each of From, To, Cc and Bcc in that order, each with a bold label. A label is
        /// emitted only if that field has content and at least one party inside it produced an
        /// element, so a field holding only empty parties leaves no dangling label.
        /// </summary>
        private static IEnumerable<IElement> GetParties(MailMessage message)
        {
            if (message.From.HasContent)
            {
                // The single sender is wrapped in a list so the same per-party formatter used for
                // recipient lists can be reused.
                var from = new List<Party>();
                from.Add(message.From.Value);
                var fromElements = GetParties(from);
                if (fromElements.Any())
                {
                    yield return new Strong(ResourceService.GetString("GlobalFrom") + ":");
                    foreach (var element in fromElements) yield return element;
                }
            }

            if (message.To.HasContent)
            {
                // GetValues<Party>(true) returns the recipients as parties; the result is lazy, so
                // Any() and the following loop each run the filter.
                var to = GetParties(message.To.GetValues<Party>(true));
                if (to.Any())
                {
                    yield return new Strong(ResourceService.GetString("GlobalTo") + ":");
                    foreach (var element in to) yield return element;
                }
            }

            if (message.Cc.HasContent)
            {
                var cc = GetParties(message.Cc.GetValues<Party>(true));
                if (cc.Any())
                {
                    yield return new Strong(ResourceService.GetString("EmailCc") + ":");
                    foreach (var element in cc) yield return element;
                }
            }

            if (message.Bcc.HasContent)
            {
                var bcc = GetParties(message.Bcc.GetValues<Party>(true));
                if (bcc.Any())
                {
                    yield return new Strong(ResourceService.GetString("EmailBcc") + ":");
                    foreach (var element in bcc) yield return element;
                }
            }
        }

        /// <summary>
        /// Skips null parties and parties without content. For example, identifier "a@b" with name
        /// "Ann" gives a vertical stack of "a@b", "Ann" and a size-5 blank spacer; identifier only
        /// gives one string; a party with neither yields nothing.
        /// </summary>
        private static IEnumerable<IElement> GetParties(IEnumerable<Party> parties)
        {
            foreach (var party in parties.Where(p => p != null && p.HasContent))
            {
                // The spacer of size 5 after a two-line party keeps consecutive identifier/name
                // pairs visually apart.
                if (party.Identifier.HasContent)
                    if (party.Name.HasContent)
                        yield return new Stack(Stack.OrientationType.Vertical, new StringElement(party.Identifier) ,new StringElement(party.Name), new StringElement(" ") { Size = 5 });
                    else
                        yield return new StringElement(party.Identifier);
                else if (party.Name.HasContent)
                    yield return new StringElement(party.Name);
            }
        }

        /// <summary>
        /// Formats each party as "identifier name" joined by a single space, so a sender without
        /// content becomes " ". Multiple recipients are joined with "\n", for example "a@b Ann\nc@d
        /// Bob", and a field without content gives "".
        /// </summary>
        private static ListOfPairStringElement GetMessageParties(MailMessage message)
        {
            string from = string.Format("{0} {1}",
                                        message.From.HasContent ? message.From.Value.Identifier.ToString() : "",                                       
                                        message.From.HasContent ? message.From.Value.Name.ToString() : "");
            
            string to = message.To.HasContent ? message.To.Select(i => string.Format("{0} {1}",
                                                  i.HasContent ? i.Identifier.ToString() : "",
                                                  i.HasContent ? i.Name.ToString() : "")).Aggregate((a, b) => a + "\n" + b) : "";

            string cc = message.Cc.HasContent ? message.Cc.Select(i => string.Format("{0} {1}",
                                                  i.HasContent ? i.Identifier.ToString() : "",
                                                  i.HasContent ? i.Name.ToString() : "")).Aggregate((a, b) => a + "\n" + b) : "";

            string bcc = message.Bcc.HasContent ? message.Bcc.Select(i => string.Format("{0} {1}",
                                                  i.HasContent ? i.Identifier.ToString() : "",
                                                  i.HasContent ? i.Name.ToString() : "")).Aggregate((a, b) => a + "\n" + b) : "";

            // Cc and Bcc rows hide when their string is empty, while From and To rows are always
            // present.
            return new ListOfPairStringElement(                
                new PairStringElement[]{
                    new PairStringElement(ResourceService.GetString("GlobalTimestamp"), message.TimeStamp.ToString()),
                    new PairStringElement(ResourceService.GetString("GlobalFrom"),from),
                    new PairStringElement(ResourceService.GetString("GlobalTo"),to),
                    new PairStringElement(ResourceService.GetString("EmailCc"),cc) { HideIfEmpty=true},
                    new PairStringElement(ResourceService.GetString("EmailBcc"), bcc) { HideIfEmpty = true }
                });
        }

        /// <summary>
        /// Content cell for the simple layout: subject, body text, an optional truncation notice,
        /// attachments and, for Email items, a link to the saved body file.
        /// </summary>
        private static ListOfPairStringElement GetMessageContent(MailMessage message)
        {
            // Stays false unless GetTruncatedContent reports that it cut something, which drives
            // the notice row below.
            bool wasTruncated = false;
            // The body is turned into plain text by TextExtractor before truncation, so the line
            // limit counts extracted text lines rather than markup lines.
            string body = message.Body.HasContent ? UsersUtil.HTML.TextExtractor.Extract(message.Body.Value) : "";
            // Only Email instances are truncated; other MailMessage types keep their full body
            // even when a line limit is set.
            if (message is Email && !string.IsNullOrEmpty(body) && _linesLimit > 0)
            {
                body = GetTruncatedContent(body, _linesLimit, out wasTruncated);
            }
            // Attachments are resolved before the list is built, but they are appended only after
            // the fixed rows, so they come after the truncation notice.
            PairStringElement attachments = GetAttahcmentsPair(message);

            var retVal=new ListOfPairStringElement(new PairStringElement[]{
                    new PairStringElement(ResourceService.GetString("ReportTemplateSubject"), string.IsNullOrEmpty(message.Subject.Value)
                                                                                                         ? ResourceService.GetString("ViewModelsEmailVMNoSubject")
                                                                                                         : message.Subject.Value,
                                                                                                  message.Subject),
                    new PairStringElement(ResourceService.GetString("GlobalBody"), body, message.Body) { CaptionAsTitle = true },
                    new PairStringElement("", wasTruncated ? ResourceService.GetString("ReportsDocumentReportDocumentReportItemTruncated") : "") { HideIfEmpty = true, IsHighlighted = true, HighlightColor = Color.LightSkyBlue }});

            // GetAttahcmentsPair returns a pair with null content when no attachment path
            // resolved, so this check leaves the row out instead of showing an empty attachments
            // entry.
            if (attachments.Content.Value!=null)
            {
                retVal.Add(attachments);
            }
            
            if (message is Email)
            {					
                // add the email file path			
                Tuple<string,string> extractedDataFilePath = SaveLinksHelper.Helper.GetPath(message.Id);
                if (extractedDataFilePath != null)
                {
                    // Shows only the file name of the saved path, while the link target keeps the
                    // full path from Item2.
                    retVal.Add(new PairStringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportBodyFile"), Path.GetFileName(extractedDataFilePath.Item2)){
                        LinkTargets=new List<string>{extractedDataFilePath.Item2}
                    });
                }				
            }

            return retVal;
        }

        /// <summary>
        /// Return the given content truncated based on the given max lines.
        /// </summary>
        /// <param name="content">The content to truncate.</param>
        /// <param name="maxLines">The max lines to return (line = \n \r)</param>
        /// <param name="wasTruncated">Returns true iff the content is truncated according to the settings</param>
        /// <returns>The truncated version of the content</returns>
        private static string GetTruncatedContent(string content, int? maxLines, out bool wasTruncated)
        {
            // Reset first so every early return reports no truncation.
            wasTruncated = false;
            if (string.IsNullOrEmpty(content))
            {
                return "";
            }
            // Start with a check of the number of chars, because this operation is optimal.
            if (maxLines.HasValue && content.Length > maxLines.Value * 100 && maxLines > 0)
            {
                // The cut uses 100 characters per allowed line: with maxLines 3 and a
                // 500-character body, the text is cut to 300 characters and marked truncated
                // before any line is counted. The cut can fall in the middle of a line.
                content = content.Substring(0, maxLines.Value * 100);
                wasTruncated = true;
            }

            // Splitting on both '\n' and '\r' with empty entries removed means "\r\n" pairs and
            // blank lines leave no entries, so only non-empty lines count toward the limit.
            string[] lines = content.Split(new char[] { ('\n'), ('\r') }, StringSplitOptions.RemoveEmptyEntries);

            // Text made only of line breaks has no lines left and returns "", with wasTruncated
            // still false unless the character cut ran.
            if (lines.Count() == 0)
            {
                return "";
            }

            // Calculate wasTruncated only if the truncation by number of chars hasn't occured yet.
            if (!wasTruncated)
            {
                // Example: maxLines 2 and "a\n\nb\nc" split into "a", "b" and "c"; 3 > 2 makes
                // wasTruncated true. A null or non-positive limit never marks truncation.
                wasTruncated = lines.Count() > maxLines && maxLines>0;
            }

            // Keeps the first maxLines lines, or all of them when the limit is null or not
            // positive, and rejoins them with "\n". Even untruncated text comes back with "\r\n"
            // turned into "\n" and blank lines removed; "a\nb\nc" with limit 2 returns "a\nb".
            return lines.Take(maxLines.HasValue && maxLines.Value > 0 ? maxLines.Value : lines.Length).Aggregate((l1, l2) => l1 + "\n" + l2);
        }

        /// <summary>
        /// Other-details cell: status, then account for Email items or source for other types, then
        /// priority. The last two hide when empty.
        /// </summary>
        private static ListOfPairStringElement GetOther(MailMessage message)
        {
            var isEmail = message is Email;
            ListOfPairStringElement retVal = new ListOfPairStringElement(new PairStringElement[]{
                new PairStringElement(ResourceService.GetString("GlobalStatus"), Reports.Utils.EnumHelper.ToLocalizedString(message.Status.Value)),
                new PairStringElement(isEmail ? ResourceService.GetString("GlobalAccount") : ResourceService.GetString("GlobalSource"), isEmail ? ((Email)message).Account.ToString() : message.Source.ToString()){HideIfEmpty=true},
                new PairStringElement(ResourceService.GetString("GlobalPriority"), message.Priority.Value.ToLocalizedString()){HideIfEmpty=true},});

            // Empty unless an Email has a saved file; the MD5 row then shows an empty value rather
            // than disappearing.
            string tempFileNameLink = string.Empty;
            if (isEmail)
            {
                Tuple<string, string> path = SaveLinksHelper.Helper.GetPath(message.Id);
                tempFileNameLink = path != null ? path.Item1 : string.Empty;
            }
            if (isEmail)
                retVal.Add(new PairStringElement("MD5", string.IsNullOrEmpty(tempFileNameLink) ? "" : NodeHelpers.GetMD5Hash(tempFileNameLink)));

            return retVal;
        }

        /// <summary>
        /// Builds the attachments row from every attachment that has content and a saved path. The
        /// names shown are file names of Item2, and the link targets are the full Item2 paths in
        /// the same order, so the two lists line up index by index.
        /// </summary>
        private static PairStringElement GetAttahcmentsPair(MailMessage message)
        {
            var tempFileLinks = new List<string>();
            var attachmentsNames = new List<string>();
            if (message.Attachments != null && message.Attachments.Count() > 0)
            {
                foreach (var attachment in message.Attachments)
                {
                    if (attachment.HasContent)
                    {
                        Tuple<string, string> data = SaveLinksHelper.Helper.GetPath(attachment.Id);
                        if (data != null)
                        {
                            tempFileLinks.Add(data.Item2);
                            attachmentsNames.Add(Path.GetFileName(data.Item2));
                        }                        
                    }
                }
            }

            if (tempFileLinks.Count() > 0)
            {
                return new PairStringElement(ResourceService.GetString("GlobalAttachments"),
                                             attachmentsNames)
                {
                    LinkTargets = tempFileLinks,
                    CaptionAsTitle = true,
                };
            }

            // Null content signals that no attachment resolved; GetMessageContent checks for this
            // and leaves the row out.
            return new PairStringElement(ResourceService.GetString("GlobalAttachments"), (IField)null);
        }

        

        /// <summary>
        /// Table Column for Mails
        /// </summary>
        /// <remarks>GetValue uses 3 Functions (GetHeader, GetRecipients, GetBody) wrapped in try-catch so that any exception in a single item will not disable the exporting of the whole table</remarks>
        public class MailMessageColumn : TableColumn<MailMessage, IElement>
        {
            public static readonly Color HEADER_COLOR = Color.FromArgb(200, 209, 219); // RGB(200, 209, 219) == #c8d1db (RGB(204, 210, 220) is the original color)
            /// <summary>
            /// GRAY fills the body-file and attachments strips, DARK_GRAY backs the row labels and
            /// draws the header's bottom rule, and LIGHT_GRAY draws the bottom rule of the
            /// attachments strip.
            /// </summary>
            public static readonly Color GRAY = Color.FromArgb(224, 224, 224);
            public static readonly Color DARK_GRAY = Color.FromArgb(130, 130, 130);
            public static readonly Color LIGHT_GRAY = Color.FromArgb(192, 192, 192);

            /// <summary>
            /// Static because the static GetValue delegate passed to the base constructor has no
            /// instance to read from. The last MailMessageColumn constructed sets these values for
            /// all of them.
            /// </summary>
            private static bool _isCategorized;
            private static int _numberOfLinesPerMail;

            public MailMessageColumn(int numberOfLinesPerMail, bool isCategorized = false)
                : base("", GetValue)
            {
                _isCategorized = isCategorized;
                _numberOfLinesPerMail = numberOfLinesPerMail;
                // Turns off the column's own padding; the header and body borders below set their
                // own padding instead.
                NoPadding = true;
            }

            /// <summary>
            /// Stacks header, recipients and body vertically. Each builder has its own try/catch
            /// and returns null on failure, so one broken part leaves a null slot; this outer catch
            /// drops the whole cell to null if building the stack itself fails.
            /// </summary>
            private static IElement GetValue(MailMessage msg)
            {
                try
                {
                    return new Stack(new[] {GetHeader(msg), GetRecipients(msg), GetBody(msg)});
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>
            /// Header band: the subject with a status icon, over a row of badges for deleted state,
            /// timestamp, priority and status, framed in HEADER_COLOR with padding 5 and a dark
            /// gray bottom rule.
            /// </summary>
            private static IElement GetHeader(MailMessage msg)
            {
                try
                {
                    var miscellanea = new Stack(Stack.OrientationType.Horizontal, new[]{
                                                        GetAttribute(ResourceService.GetString("GlobalDeleted"), msg.Deleted.ToString()),
                                                        GetAttribute(ResourceService.GetString("GlobalTimestamp"), msg.TimeStamp), 
                                                        GetAttribute(ResourceService.GetString("EmailPriority"), msg.Priority.Value.ToLocalizedString()), 
                                                        GetAttribute(ResourceService.GetString("GlobalStatus"), Reports.Utils.EnumHelper.ToLocalizedString(msg.Status.Value)) });
                    // When categorization is on, account, folder and source badges are left out
                    // entirely. When it is off, Email items add account then folder, and other
                    // types add folder then source, each only when present.
                    if (!_isCategorized)
                    {
                        if (msg is Email)
                        {
                            if (((Email) msg).Account.HasContent)
                                miscellanea.Add(GetAttribute(ResourceService.GetString("GlobalAccount"), ((Email) msg).Account.ToString()));
                            if (msg.Folder.HasContent)
                                miscellanea.Add(GetAttribute(ResourceService.GetString("GlobalFolder"), msg.Folder));
                        }
                        else
                        {
                            if (msg.Folder.HasContent)
                                miscellanea.Add(GetAttribute(ResourceService.GetString("GlobalFolder"), msg.Folder));
                            if (msg.Source.HasContent)
                                miscellanea.Add(GetAttribute(ResourceService.GetString("GlobalSource"), msg.Source));
                        }
                    }

                    // An empty subject shows the localized no-subject text at size 11. The badge
                    // row sits in a transparent border with margin 3 under the subject line.
                    var header = new Border(HEADER_COLOR, new Stack(new IElement[]
				        {
				            new IconElement(new StringElement(string.IsNullOrEmpty(msg.Subject.Value)
								                              ? ResourceService.GetString("ViewModelsEmailVMNoSubject")
                                                              : msg.Subject.Value) { Size = 11 } , GetMessageIcon(msg)),
                                new Border(Color.Transparent, miscellanea) { Margin = 3 }
				        }))
                   {
                       Padding = 5,
                       Bottom = new BorderInfo(DARK_GRAY, 1)
                   };
                    
                    return header;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>
            /// Badge text is "title: content", for example "Status: Read". Null or empty content
            /// shows the localized not-available text instead.
            /// </summary>
            private static StringElement GetAttribute(string title, string content)
            {
                try
                {
                    return new Badge(string.Format("{0}: {1}",
                                                    title,
                                                    string.IsNullOrEmpty(content)
                                                        ? ResourceService.GetString("GlobalNA")
                                                        : content));
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>
            /// Formats the field's value through the string overload and records the field in
            /// RelatedFields so the badge stays linked to its source. A field without content shows
            /// the not-available text.
            /// </summary>
            private static StringElement GetAttribute(string title, ISingleField content)
            {
                try
                {
                    StringElement result = GetAttribute(title,
                                                        content.HasContent
                                                            ? content.Value.ToString()
                                                            : "");
                    result.RelatedFields.Add(content);
                    return result;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>
            /// Maps Sent to "email-sent" and Read to "email-read"; every other status gets "email".
            /// Failure reading the status yields an empty icon name.
            /// </summary>
            private static string GetMessageIcon(MailMessage msg)
            {
                try
                {
                    switch (msg.Status.Value)
                    {
                        case MessageStatus.Sent:
                            return "email-sent";
                        case MessageStatus.Read:
                            return "email-read";
                    }
                    return "email";
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }

            /// <summary>
            /// Two-column grid, 15% for the dark label cell and 85% for the parties. The rows are
            /// From, To, the MMS name row, Cc and Bcc, in that order; the name row is null for
            /// anything that is not an MMS.
            /// </summary>
            private static IElement GetRecipients(MailMessage msg)
            {
                try
                {
                    return new Grid(new ColumnDefs(0.15, 0.85))
                    {
                        GetRecipientsRow(ResourceService.GetString("GlobalFrom"), new List<Party>
                        {
                            msg.From.Value
                        }),
                        GetRecipientsRow(ResourceService.GetString("GlobalTo"), msg.To.GetValues<Party>(true)),
                        GetNameRow(msg),
                        GetRecipientsRow(ResourceService.GetString("EmailCc"), msg.Cc.GetValues<Party>(true)),
                        GetRecipientsRow(ResourceService.GetString("EmailBcc"), msg.Bcc.GetValues<Party>(true))
                    };
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>
            /// Only MMS messages get a Name row, styled like the recipient rows; for every other
            /// type the row slot is null.
            /// </summary>
            private static Row GetNameRow(MailMessage msg)
            {
                try
                {
                    if (msg is MMS)
                    {
                        return new Row(new[]
                            {
				                    new Border(DARK_GRAY,
                                               new StringElement("  " + ResourceService.GetString("GlobalName"), Color.White)
                                               {
                                                   Size = 9
                                               })
                                    {
                                        Margin = 1,
                                        Padding = 2
                                    },
                                    new Border(Color.Transparent,
                                               new StringElement(((MMS)msg).Name))
                                    {
                                        Padding = 2
                                    }
                            });
                            
                    }
                    else return null;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>
            /// Builds one label/value row: the label is white size-9 text indented by two spaces on
            /// DARK_GRAY with margin 1 and padding 2. The parties element comes from
            /// StructureHelper.GetPartiesElement inside a transparent border with padding 2.
            /// </summary>
            private static Row GetRecipientsRow(string name, IEnumerable<Party> recipients)
            {
                var elem = StructureHelper.GetPartiesElement(recipients, false);
                return new Row(new[]
                {
				    new Border(DARK_GRAY,
                               new StringElement("  " + name, Color.White)
                               {
                                   Size = 9
                               })
                        {
                            Margin = 1,
                            Padding = 2
                        },
				    new Border(Color.Transparent,
                               elem)
                        {
                            Padding = 2
                        }
                });
            }

            /// <summary>
            /// Three bands: a gray strip with the body-file link and MD5 (Emails only), the body
            /// text, and a gray attachments strip. The attachments strip is left out when nothing
            /// resolved.
            /// </summary>
            private static IElement GetBody(MailMessage msg)
            {
                try
                {
                    var isEmail = msg is Email;
                    // One lookup serves the body file name, the link handed to the truncating
                    // element, and the MD5 input.
                    var tuple = SaveLinksHelper.Helper.GetPath(msg.Id);
                    string tempFilePath = "";
                    string attachmentName = "";
                    string tempFileLink = "";
                    if (tuple != null)
                    {
                        tempFilePath = tuple.Item2;
                        // The file name falls back to "" so an unresolved path never leaves nulls
                        // in the strip.
                        attachmentName = Path.GetFileName(tempFilePath) ?? "";
                        tempFileLink = tuple.Item1;
                    }


                    // Lazy sequence; Any() and ToArray() below each run it, so GetPath is called
                    // again for each attachment on the second pass.
                    var attachments = GetAttachmentItems(msg.Attachments);
                    return new Stack(new[]
                    {
                        new Border(GRAY,
                                   isEmail
                                       ? new Stack(Stack.OrientationType.Horizontal
                                                   , new Strong(string.Format("{0}: ", ResourceService.GetString("ReportsDocumentReportDocumentReportBodyFile"))),
                                                     string.IsNullOrEmpty(tempFilePath) ? StringElement.Empty : new ExternalReference(new StringElement(attachmentName), tempFilePath),
                                                     new Strong("   MD5: "),
                                                     new StringElement(string.IsNullOrEmpty(tempFilePath) || tuple == null ? "" : NodeHelpers.GetMD5Hash(tuple.Item1)))
                                       : (IElement) new StringElement("")
                            ) {Padding = 5},
                        new Border(Color.White, new TruncatedStringElement(tempFileLink,
                                                                           tempFilePath,
                                                                           _numberOfLinesPerMail,
                                                                           msg.Body.HasContent
                                                                               ? TextExtractor.Extract(
                                                                                   msg.Body.Value)
                                                                               : ""))
                            {
                                Padding = 10
                            },
                        attachments.Any() ? new Border(
                            GRAY,
                            new Stack(Stack.OrientationType.Horizontal, attachments.ToArray())
                          )
                        {
                            Padding = 5,
                            Bottom = new BorderInfo(LIGHT_GRAY, 1),
                            Top = new BorderInfo(DARK_GRAY, 1)
                        }
                        : null
                    });
                }
                catch (Exception e)
                {
                    // Logs only the stack trace and returns null, so a failing body blanks just
                    // this band while the header and recipients still render.
                    ServiceLog.Error(string.Format("MailMessageColumn.GetBody(): {0}", e.StackTrace));
                    return null;
                }
            }

            /// <summary>
            /// HTML-decodes each line separately, for example "&amp;amp;" to "&amp;". AppendLine
            /// adds the environment newline after every line, so the result always ends with a
            /// newline and "\n" may become "\r\n".
            /// </summary>
            private static string ReplaceEncodingXmlSpecialCharacters(string text)
            {
                StringBuilder sb = new StringBuilder();
                string[] lines = text.Split('\n');
                foreach (var line in lines)
                {
                    string outp = HttpUtility.HtmlDecode(line);
                    sb.AppendLine(outp);
                }
                return sb.ToString();
            }


            /// <summary>
            /// Yields one linked, attachment-icon item per attachment whose saved path resolves,
            /// labelled with the file name of Item2 and linked to the full Item2 path. Unlike
            /// GetAttahcmentsPair, this does not check HasContent on each attachment first; a null
            /// or empty list yields nothing.
            /// </summary>
            private static IEnumerable<ExternalReference> GetAttachmentItems(IEnumerable<Attachment> attachments)
            {
                if (attachments != null && attachments.Count() > 0)
                {
                    foreach (var attachment in attachments)
                    {
                        Tuple<string,string> tuple = SaveLinksHelper.Helper.GetPath(attachment.Id);
                        if (tuple != null)
                        {
                            var tempFileName = Path.GetFileName(tuple.Item2);
                            var tempFileLink = tuple.Item2;

                            yield return new ExternalReference(new IconElement(new StringElement(tempFileName), "attachment"), tempFileLink);
                        }

                    }
                }
            }
        }
    }
}
