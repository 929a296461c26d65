using System;
using System.Collections.Generic;
using System.Linq;

using Common.Resources;
using Data.Fields;
using Data.Models;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// One worksheet of multimedia messages; its columns reuse the mail message layout plus one
    /// column per attachment slot.
    /// </summary>
    [ModelTable(typeof(MMS))]
    public class MMSModelSheet : ModelSheet<MMS>
    {
        private int _attachmentsCount;

        public override Func<Set, IEnumerable<MMS>> ExtractionFunction
        {
            get { return set => set.Get<MMS>(); }
        }

        public override IEnumerable<MMS> DefaultOrder(IEnumerable<MMS> items)
        {
            return items.OrderByDescending(i => i.TimeStamp.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            StringColumn syncColumn = new StringColumn(ResourceService.GetString("GlobalName"));

            var mms = new List<IModelColumn>
            {
                syncColumn
            };

            mms.AddRange(MailMessageModelSheet.MailMessageColumns);

            // The attachment column count comes from HasContent, so it stays zero unless
            // HasContent ran first on this instance.
            for (int i = 1; i <= _attachmentsCount; i++)
                mms.Add(new StringColumn(String.Format("{0} #{1}", ResourceService.GetString("MailMessageAttachment"), i)));

            // The account column is kept so the shared mail row cells still line up, but it is
            // shown with zero width.
            var accountColumn = mms.FirstOrDefault(c => c.Title == ResourceService.GetString("GlobalAccount"));
            if (accountColumn != null)
            {
                accountColumn.AutoSize = false;
                accountColumn.ColumnWidth = 0;
            }

            return mms;
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            // With no report attached the full deleted state is shown.
            return MailMessageModelSheet.GetMailMessageRows(items, Report == null || Report.ShowFullDeletedState);
        }

        public override bool HasContent(Set set)
        {
            var result = set.HasData<MMS>();

            // Max throws on an empty sequence, which HasData being true is relied on to rule out;
            // a message with no attachments adds no column.
            if (result)
                _attachmentsCount = set.Get<MMS>().Max(i => i.Attachments.Count);

            return result;
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsMMSPlural"); }
        }
    }
}
