/*
 * Builds the e-mail sheet, newest first. It reuses the shared mail-message columns and rows from
 * MailMessageModelSheet and appends one attachment column per slot. HasContent records the largest
 * attachment count among the e-mails into _attachmentsCount, and GetColumns reads it. HasContent
 * must therefore run before GetColumns, or no attachment columns are produced.
 */
namespace Reports.NewExcelReport.Worksheets
{
    using System.Collections.Generic;
    using System.Linq;

    using Common.Resources;

    using Data.Models;

    using Reports.NewExcelReport.Infra;

    [ModelTable(typeof(Email))]
    public class EmailsModelSheet : ModelSheet<Email>
    {
        /// <summary>
        /// Largest number of attachments on any e-mail in the set. It stays zero until HasContent
        /// finds data.
        /// </summary>
        private int _attachmentsCount;

        public override System.Func<ReportBase.ReportSet.Set, System.Collections.Generic.IEnumerable<Email>> ExtractionFunction
        {
            get
            {
                return set => set.Get<Email>();
            }
        }

        public override System.Collections.Generic.IEnumerable<Email> DefaultOrder(System.Collections.Generic.IEnumerable<Email> items)
        {
            return items.OrderByDescending(i => i.TimeStamp.Value);
        }

        public override System.Collections.Generic.IEnumerable<IModelColumn> GetColumns()
        {
            var columns = new List<IModelColumn>();
            columns.AddRange(MailMessageModelSheet.MailMessageColumns);
            columns.Add(new StringColumn(ResourceService.GetString("GlobalFile")));
            // Columns are numbered from 1. For example, a largest count of 3 yields "#1", "#2" and
            // "#3".
            for (int i = 1; i <= _attachmentsCount; i++)
            {
                columns.Add(new StringColumn(string.Format("{0} #{1}", ResourceService.GetString("MailMessageAttachment"), i)));
            }
            return columns;
        }

        public override System.Collections.Generic.IEnumerable<IModelRow> GetRows(ReportBase.ReportSet.Set set)
        {
            var items = GetItemsFromSet(set);

            return MailMessageModelSheet.GetMailMessageRows(items, Report == null || Report.ShowFullDeletedState);
        }

        public override bool HasContent(ReportBase.ReportSet.Set set)
        {
            var hasContent = set.HasData<Email>();
            if (hasContent)
            {
                // This runs only when data exists, so Max never sees an empty sequence.
                _attachmentsCount = set.Get<Email>().Max(i => i.Attachments.Count);
            }
            return hasContent;
        }

        public override string Title
        {
            get
            {
                return ResourceService.GetString("DataModelsEmailPlural");
            }
        }
    }
}
