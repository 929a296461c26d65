/*
 * Worksheet of nodes flagged by malware scanning, read from set.InfectedNodes and sorted by node
 * name. It reuses AbstractDataFilesSheet's columns, passing a null media tag, and appends two
 * malware columns after them. Rows come from the same shared row builder.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using ReportBase;
using ReportBase.ReportSet;
using Common.Resources;
using Reports.NewExcelReport.Infra;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(InfectedExportedNode))]
    public class InfectedFilesSheet : ModelSheet<InfectedExportedNode>
    {
        /// <summary>
        /// Resolved once when the type is initialized and shared by all instances.
        /// </summary>
        private static readonly string InfectedFilesGroup = ResourceService.GetString("MalwareScannerInfectedFiles");

        public override System.Func<Set, IEnumerable<InfectedExportedNode>> ExtractionFunction
        {
            get
            {
                return set => set.InfectedNodes;
            }
        }

        public override IEnumerable<InfectedExportedNode> DefaultOrder(IEnumerable<InfectedExportedNode> items)
        {
            return items.OrderBy(x => x.Node.Name);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            foreach (var column in AbstractDataFilesSheet.GetColumns(null))
            {
                yield return column;
            }

            // These headers come after every shared data-file column, so they occupy the last two
            // positions.
            yield return new StringColumn(ResourceService.GetString("MalwareScannerMalwareInformation"));
            yield return new StringColumn(ResourceService.GetString("MalwareScannerMalwareType"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            return AbstractDataFilesSheet.GetRows(GetItemsFromSet(set), Report == null || Report.ShowFullDeletedState);
        }

        public override bool HasContent(Set set)
        {
            // Any stops at the first infected node rather than counting all of them.
            return set.InfectedNodes.Any();
        }

        public override string Title
        {
            get { return InfectedFilesGroup; }
        }
    }
}
