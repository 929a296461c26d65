/*
 * Builds the infected-files section of a structured document report. ExtractData takes the first
 * active set group of infected nodes and re-wraps it sorted by absolute path. GenerateInternal
 * walks the groups returned by SplitSetGroups and emits a caption and then a numbered table for
 * each one. It registers the groups and elements with the shared PageRepo singleton and advances
 * its page index, so every element is tagged with the page it lands on. The two column classes at
 * the end turn each node's malware details into string cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BitDefenderWrapper;
using Common.Resources;
using Data;
using Reports;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Utils;
using ReportBase;
using ReportBase.ReportSet;
using Services.Logger;
using System.Web.UI;

namespace Reports.NewDocumentReport.Structure
{
    class InfectedFilesGenerator : Generator<InfectedExportedNode>
    {
        /// <summary>
        /// Resolved once from resources and used both as the caption text and as the basis of the
        /// table id.
        /// </summary>
        private readonly string _title;
        public int PageIndex { get; set; }

        public InfectedFilesGenerator()
        {
            this._title = ResourceService.GetString("MalwareScannerInfectedFiles");
        }
        protected override bool HasData(StructureDocumentReport report)
        {
            // True if any active group holds infected nodes, although ExtractData only ever uses
            // the first such group.
            return report.Set.ActiveGroups.OfType<SetGroup<InfectedExportedNode>>().Any();
        }

        protected override IEnumerable<ISetGroup> ExtractData(StructureDocumentReport report)
        {
            var firstGroup = report.Set.ActiveGroups.OfType<SetGroup<InfectedExportedNode>>().FirstOrDefault();
            if (firstGroup != null)
            {
                // Sorting by absolute path makes the counter column number the rows in path order.
                var orderedGroup = firstGroup.OrderBy(n => n.Node.AbsolutePath);

                // The sorted copy takes over the original's name and active flag, so it can stand
                // in for the original group.
                SetGroup<InfectedExportedNode> sg = new SetGroup<InfectedExportedNode>(orderedGroup);
                sg.Name = firstGroup.Name;
                sg.Active = firstGroup.Active;
                yield return sg;
            }
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            var splittedSets = this.SplitSetGroups(documentReport);

            if (splittedSets == null)
            {
                yield break;
            }

            // check data
            var listReports = new List<ISetGroup>(splittedSets);
            // Null entries are skipped further down, and if every entry is null the section emits
            // nothing apart from a log line.
            if (!listReports.Any(g => g != null))
            {
                ServiceLog.Info("Structure generation: Infected files table - no data");
                yield break;
            }

            // The caption shows the total across all groups rather than the current group's count:
            // groups of 3 and 5 rows both get a caption of 8.
            int tableTotalCount = listReports.Sum(n => n.Count);

            int startIndex = 0;
            bool splitHtml = (documentReport is HTMLReport) ? ((HTMLReport)documentReport).SplitHtml : false;
            // With split HTML output that is not a single report, the page index moves on before
            // the first group, so this section opens on a fresh page.
            if (splitHtml && !documentReport.IsSingleReport)
            {
                PageRepo.Instance.CurrentPageIndex++;
            }

            foreach (var singleGroup in listReports)
            {
                // The explicit cast throws on any other group type, so the null check below only
                // catches null entries.
                var group = (SetGroup<InfectedExportedNode>)singleGroup;
                if (group == null)
                {
                    continue;
                }

                // The page key is the group name in lowercase with spaces turned into underscores,
                // so "Infected Files" becomes "infected_files".
                PageRepo.Instance.Add(group.Name.ToLower().Replace(" ", "_"), typeof(InfectedExportedNode).Name);

                ServiceLog.Info(string.Format("Structure generation: InfectedExportedNode ({0})", group.Count));

                var caption1 = new Caption(this._title, tableTotalCount) { Id = PrepareTableId("") };
                PageRepo.Instance.SetPageIndexToElement(caption1);
                yield return caption1;

                var table = GetInfectedFilesTable(group, documentReport, startIndex);
                PageRepo.Instance.AddRangeBookmark(IdExtractor.Extract(table));
                foreach (var element in table)
                {
                    PageRepo.Instance.SetPageIndexToElement(element);
                    yield return element;
                }

                // Carries the row numbering across groups: if the first group has 3 rows the
                // counter starts at 0, and the next group's counter starts at 3.
                startIndex += group.Count;

                PageRepo.Instance.CurrentPageIndex++;
            }
        }

        private static IEnumerable<IElement> GetInfectedFilesTable(SetGroup<InfectedExportedNode> group, StructureDocumentReport documentReport, int startIndex = 0)
        {
            var columns = new List<ITableColumn>();
            columns.Add(new CounterColumn(startIndex)); // 0
            columns.Add(new DataFileInfoColumn(0));// 1
            columns.Add(new DataFileAdditionalInfoColumn(0));
            columns.Add(new InfectedFileMalwareInfoColumn(90));
            columns.Add(new InfectedFileMalwareTypeColumn(70));
            // With no report, the deleted column falls back to showing the full deleted state.
            columns.Add(new DataFileDeletedColumn(documentReport != null ? documentReport.ShowFullDeletedState : true));

            var table = new Table<InfectedExportedNode>(columns.ToArray());

            // With a report, Generate is called with true; without one, the overload without that
            // flag is used.
            if (documentReport != null)
            {
                var tableElem = table.Generate(group, true);
                PageRepo.Instance.SetPageIndexToElement(tableElem);
                yield return tableElem;
            }
            else
            {
                var tableElem = table.Generate(group);
                PageRepo.Instance.SetPageIndexToElement(tableElem);
                yield return tableElem;
            }
        }

        private string PrepareTableId(string id)
        {
            // With a title of "Infected Files", an empty id gives "infected-files" and an id of
            // "x" gives "infected-files-x".
            return (this._title + (string.IsNullOrEmpty(id) ? "" : " " + id)).ToLower().Replace(" ", "-");
        }
    }

    /// <summary>
    /// Cell text comes from the converter's string for the node's malware type.
    /// </summary>
    class InfectedFileMalwareTypeColumn : TableColumn<InfectedExportedNode, IElement>
    {
        public InfectedFileMalwareTypeColumn(double size) :
            base(ResourceService.GetString("MalwareScannerMalwareType"),
                   n => new StringElement(MalwareTypeToStringConverter.MalwareTypeToString(n.InfectedNode.MalwareInformation.Type))
                , size)
        {
        }
    }

    /// <summary>
    /// Cell text is the node's malware information string, shown as it is.
    /// </summary>
    class InfectedFileMalwareInfoColumn : TableColumn<InfectedExportedNode, IElement>
    {
        public InfectedFileMalwareInfoColumn(double size) :
            base(ResourceService.GetString("MalwareScannerMalwareInformation"), n => new StringElement(n.InfectedNode.MalwareInformation.Information), size)
        {
        }
    }
}
