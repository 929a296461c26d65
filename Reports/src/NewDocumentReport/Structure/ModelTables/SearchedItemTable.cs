/*
 * Describes how searched items appear as a report table: a running counter, a two-line timestamp,
 * the source, the value and a deleted-state column, with rows sorted by the text of their value.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Models;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using ReportBase.ReportSet;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(SearchedItem))]
    class SearchedItemTable : ModelTable<SearchedItem>
    {
   
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            yield return new CounterColumn(StartIndex);
            yield return new TableColumn<SearchedItem, TwoLinesTimeStampElement>(Common.Resources.ResourceService.GetString("GlobalTimestamp"), d => new TwoLinesTimeStampElement(d.TimeStamp.Value), 120);
            yield return new TableColumn<SearchedItem, StringElement>(Common.Resources.ResourceService.GetString("GlobalSource"), d => new StringElement(d.Source), 150);
            yield return new TableColumn<SearchedItem, StringElement>(Common.Resources.ResourceService.GetString("GlobalValue"), d => new StringElement(d.Value));
            // Passes true when no report is attached, so the full deleted state is the default.
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        public override IEnumerable<SearchedItem>Reorder(IEnumerable<SearchedItem> items)
        {
            // Sorts by the text of the value, so comparison goes character by character: "10"
            // comes before "9".
            return items.OrderBy(i => i.Value.ToString());
        }
    }
}
