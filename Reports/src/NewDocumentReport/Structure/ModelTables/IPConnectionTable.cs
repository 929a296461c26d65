/*
 * Describes how IPConnection records appear as a report table. GetColumns yields the column
 * definitions in display order, each mapping one record to a report element. Reorder sorts the
 * records newest first. Multi-valued address fields go through FormatStrings, which puts the
 * values of one field on separate lines in a single cell.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Resources;
using Data;
using Data.Fields;
using Data.Files;
using Data.Models;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Generators.Tables;
using ReportBase.ReportSet.SaveLinksHelper;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.Utils;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(IPConnection))]
    class IPConnectionTable : ModelTable<IPConnection>
    {
        /// <summary>
        /// Yields the columns in display order, and the counter column starts numbering from
        /// StartIndex. The last argument of each TableColumn is its width; the service name and
        /// deleted columns pass 0. The deleted column receives true when no Report is attached or
        /// when the report asks for the full deleted state.
        /// </summary>
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            yield return new CounterColumn(StartIndex);
            string title1 = ResourceService.GetString("IPConnectionRouterAddress");
            yield return new TableColumn<IPConnection, StringElement>(title1, (d => new StringElement(d.RouterAddress)), 100);

            string title2 = ResourceService.GetString("IPConnectionMACAddress");
            yield return new TableColumn<IPConnection, StringElement>(title2, (d => new StringElement(d.MACAddress)), 140);

            string title3 = ResourceService.GetString("GlobalTimestamp");
            yield return new TableColumn<IPConnection, TwoLinesTimeStampElement>(title3, (d => new TwoLinesTimeStampElement(d.TimeStamp.Value)), 100);

            string title7 = ResourceService.GetString("IPConnectionDeviceIP");

            // DeviceIP and DNSAddresses can hold several values, so FormatStrings turns each of
            // them into one multi-line string.
            yield return new TableColumn<IPConnection, StringElement>(title7, (d => new StringElement(FormatStrings(d.DeviceIP))), 110);

            string title4 = ResourceService.GetString("IPConnectionDNSAddresses");
            yield return new TableColumn<IPConnection, StringElement>(title4, (d => new StringElement(FormatStrings(d.DNSAddresses))), 100);

            string title5 = ResourceService.GetString("IPConnectionCellularWAN");
            yield return new TableColumn<IPConnection, StringElement>(title5, (d => new StringElement(d.CellularWAN)), 60);

            string title6 = ResourceService.GetString("IPConnectionDomain");
            yield return new TableColumn<IPConnection, StringElement>(title6, (d => new StringElement(d.Domain)), 60);

            string title8 = ResourceService.GetString("IPConnectionServiceName");
            yield return new TableColumn<IPConnection, StringElement>(title8, (d => new StringElement(d.ServiceName)), 0);
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState, 0);
        }

        /// <summary>
        /// Joins the non-null pairs, each rendered by its own ToString, and adds a line break after
        /// every one, so the result ends in a line break. For example, two addresses a and b give
        /// "a", newline, "b", newline. An empty or all-null sequence gives an empty string. The
        /// sequence itself must not be null, since LINQ Where throws on a null source.
        /// </summary>
        private static string FormatStrings(IEnumerable<SourceValuePair<string>> strings)
        {
            StringBuilder builder = new StringBuilder();
            foreach (SourceValuePair<string> item in strings.Where(m => m != null))
            {
                builder.Append(item);
                builder.AppendLine();
            }
            return builder.ToString();
        }

        /// <summary>
        /// Newest first: records are sorted by TimeStamp.Value in descending order.
        /// </summary>
        public override IEnumerable<IPConnection> Reorder(IEnumerable<IPConnection> items)
        {
            return items.OrderByDescending(i => i.TimeStamp.Value);
        }

    }
}
