/*
 * Builds the SMS worksheet: it takes the SMS items from the set, orders them newest first,
 * declares eleven columns and yields one row per message with its cells in the same order as those
 * columns. Parties and the full timestamp list each go into a single multi-line text cell. In
 * those cells, bold rich-text runs mark each party role or timestamp category, and the runs are
 * recorded as character offsets into the built string. The sheet is reported as having content
 * only when the set holds SMS data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Aspose.Cells;
using Common.Resources;
using Data;
using Data.Core;
using Data.Fields;
using Data.Models;
using Reports.Utils;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;
using Utils.Collections;
using Utils.Types;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(SMS))]
    public class SmsModelSheet : ModelSheet<SMS>
    {
        public override Func<Set, IEnumerable<SMS>> ExtractionFunction
        {
            get { return s => s.Get<SMS>(); }
        }

        public override IEnumerable<SMS> DefaultOrder(IEnumerable<SMS> items)
        {
            // Newest message first; TimeStamp.Value is read for every item while sorting.
            return items.OrderByDescending(i => i.TimeStamp.Value);
        }

        /// <summary>
        /// The order of these eleven columns must match the eleven cells added in GetRows, because
        /// cells are matched to columns by position.
        /// </summary>
        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new BigStringColumn(ResourceService.GetString("GlobalParty"));
            yield return new DateTimeColumn(ResourceService.GetString("GlobalDate"));
            yield return new StringColumn(ResourceService.GetString("GlobalTime"));
            yield return new StringColumn(ResourceService.GetString("GlobalAllTimeStamps"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateFolder"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateStatus"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(ResourceService.GetString("SMSSMSC"));
            yield return new BigStringColumn(ResourceService.GetString("SMSMessage"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);

            foreach (var sms in items)
            {
                var row = new ModelRow(sms);
                // Date and Time both come from the same TimeStamp, once as a date cell and once as
                // a UTC string. Source becomes an empty string when it has no content. The full
                // deleted state is shown when no Report is attached or when the report asks for
                // it.
                row.AddCells(GetPartiesValue(sms.Parties),
                    new RealDateTimeCellValue(sms.TimeStamp.Value),
                    new UtcCellValue(sms.TimeStamp.Value),
                    GetAllTimeStampsValue(sms.AllTimeStamps),
                    new StringCellValue(sms.Folder),
                    new StringCellValue(Reports.Utils.EnumHelper.ToLocalizedString(sms.Status.Value)),
                    new StringCellValue(sms.Source.HasContent ? sms.Source.Value : string.Empty),
                    new StringCellValue(sms.SMSC),
                    new StringCellValue(sms.Body),
                    new DeletedStateCellValue(sms.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(sms));
                yield return row;
            }
        }

        /// <summary>
        /// Writes each party as a bold "Role: " label followed by its identifier, name and optional
        /// IP line. For the first party the bold run starts at 0 and spans role length + 2, so a
        /// role of "From" gives a 6-character run covering "From: ". After the label, an extra
        /// space is appended.
        /// </summary>
        public static StringCellValue GetPartiesValue(IEnumerable<Party> parties)
        {
            var value = new StringBuilder();
            var styles = new List<CellRichTextStyle>();

            var s = new Aspose.Cells.Style();
            s.Font.IsBold = true;

            var i = 1;
            // The count is taken before the loop so the separator can be left off after the last
            // party.
            var len = parties.Count();
            foreach (var p in parties)
            {
                // Every later party's run starts at value.Length - 1, one character before the
                // text it labels.
                var index = value.Length == 0 ? 0 : value.Length - 1;
                var role = EnumHelper.ToLocalizedString(p.Role.Value);
                 styles.Add(new CellRichTextStyle()
                            {
                                StartPosition = index,
                                Length = role.Length + 2,
                                Style = s
                            });

                value.AppendFormat("{0}: ", role);
                value.Append(" ");

                if (p.Identifier.HasContent)
                {
                    value.Append(p.Identifier.Value);
                    value.Append(" ");
                }

                if (p.Name.HasContent)
                    value.Append(p.Name.Value);

                // The IP address goes on its own line inside the same party block, in the form
                // "(IP x)".
                if (p.IPAddress.HasContent)
                {
                    value.AppendLine();
                    value.Append("(IP ");
                    value.Append(p.IPAddress.Value);
                    value.Append(")");
                }

                // With three parties, i is 1 and 2 on the first two passes, so those get a
                // newline, and the third does not. With no parties, the cell is empty and has no
                // styles.
                if (i++ < len)
                    value.Append(System.Environment.NewLine);
            }

            return new StringCellValue(value.ToString()) { TextStyles = styles };
        }

        /// <summary>
        /// Writes each entry as a bold "Category: " prefix followed by its value. Entries are
        /// separated by "\n", not Environment.NewLine, and the last entry gets no separator. For
        /// example, two entries give "A: v1\nB: v2", with bold runs over "A: " and "B: ".
        /// </summary>
        public static StringCellValue GetAllTimeStampsValue(MultiModelField<TimeStampEntry> allTimeStamps)
        {
            var value = string.Empty;
            var styles = new List<CellRichTextStyle>();

            var s = new Aspose.Cells.Style();
            s.Font.IsBold = true;

            var itemIndex = 1;
            foreach (var entry in allTimeStamps)
            {
                var index = value.Length == 0 ? 0 : value.Length - 1;
                var prefix = string.Format("{0}: ", entry.Category.Value.ToLocalizedString());
                styles.Add(new CellRichTextStyle()
                               {
                                   StartPosition = index,
                                   Length = prefix.Length,
                                   Style = s
                               });

                value += string.Format("{0}{1}{2}",
                                prefix,
                                entry.Value.Value,
                                itemIndex++ < allTimeStamps.Count ? "\n" : "");
            }

            return new StringCellValue(value) { TextStyles = styles };
        }

        /// <summary>
        /// Decides from the set alone; no state is cached here, unlike sheets that size their
        /// columns in this call.
        /// </summary>
        public override bool HasContent(Set set)
        {
            return set.HasData<SMS>();
        }


        public override string Title
        {
            get { return ResourceService.GetString("DataModelsSMSPlural"); }
        }
    }
}
