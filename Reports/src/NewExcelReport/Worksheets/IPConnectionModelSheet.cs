/*
 * Builds the worksheet for IP connection records. ExtractionFunction takes every IPConnection from
 * a report set, and DefaultOrder sorts them newest first. GetColumns declares the header cells.
 * GetRows reads items through the base class's GetItemsFromSet and turns each connection into one
 * row, whose cells line up with those columns by position. HasContent and Title tell the caller
 * whether the sheet has data and what to name it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Resources;
using Data.Fields;
using Data.Models;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(IPConnection))]
    public class IPConnectionModelSheet : ModelSheet<IPConnection>
    {
        public override Func<Set, IEnumerable<IPConnection>> ExtractionFunction
        {
            get { return set => set.Get<IPConnection>(); }
        }

        public override IEnumerable<IPConnection> DefaultOrder(IEnumerable<IPConnection> items)
        {
            // Reads TimeStamp.Value of every connection; descending order puts the most recent
            // connection on the first row.
            return items.OrderByDescending(i => i.TimeStamp.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("IPConnectionRouterAddress"));
            yield return new StringColumn(ResourceService.GetString("IPConnectionMACAddress"));

            // The timestamp is split over two columns, a date column and a time column, whose
            // headers join two resource strings with a dash; GetRows fills both from the same
            // TimeStamp value.
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalTimestamp"),
                                                   ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalTimestamp"),
                                                   ResourceService.GetString("GlobalTime")));

            yield return new StringColumn(ResourceService.GetString("IPConnectionDeviceIP"));
            yield return new StringColumn(ResourceService.GetString("IPConnectionDNSAddresses"));
            yield return new StringColumn(ResourceService.GetString("IPConnectionCellularWAN"));
            yield return new StringColumn(ResourceService.GetString("IPConnectionDomain"));
            yield return new StringColumn(ResourceService.GetString("IPConnectionServiceName"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));            
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            foreach (var connection in items)
            {
                // Cells are positional: the eleven cells given to AddCells must follow the order
                // of the eleven columns in GetColumns, so a new column needs a new cell at the
                // same index.
                var row = new ModelRow(connection);

                // The deleted cell is asked for the full deleted state when no Report is attached,
                // or when the attached report sets ShowFullDeletedState.
                row.AddCells(
                    new StringCellValue(connection.RouterAddress),
                    new StringCellValue(connection.MACAddress),
                    new RealDateTimeCellValue(connection.TimeStamp.Value),
                    new UtcCellValue(connection.TimeStamp.Value),
                    new StringCellValue(FormatStrings(connection.DeviceIP)),
                    new StringCellValue(FormatStrings(connection.DNSAddresses)),
                    new StringCellValue(connection.CellularWAN),
                    new StringCellValue(connection.Domain),
                    new StringCellValue(connection.ServiceName),
                    new DeletedStateCellValue(connection.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(connection)
                );
                yield return row;
            }            
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<IPConnection>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsIPConnectionPlural"); }
        }

        /// <summary>
        /// Joins a multi-valued field such as DeviceIP into one cell, one value per line, skipping
        /// null entries. Each value is written through its ToString and followed by a line break,
        /// so entries a, null and b give "a", newline, "b", newline, with a trailing line break. An
        /// empty sequence gives an empty string.
        /// </summary>
        private static string FormatStrings(IEnumerable<SourceValuePair<string>> strings)
        {
            var sb = new StringBuilder();
            foreach (var m in strings.Where(m => m != null))
            {
                sb.Append(m);
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
