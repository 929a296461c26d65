/*
 * Builds the report section that lists data files, or only carved files, grouped by tag.
 * ExtractData keeps the active tagged groups whose carved flag matches and orders their nodes into
 * new TaggedNodeGroup copies. GenerateInternal walks the split groups and emits a big section
 * caption while no tag has yet been recorded. For each group it then emits a caption and a table,
 * recording bookmarks and page indices in the shared PageRepo singleton and advancing its page
 * index after every group. GetDataFilesTable assembles the columns per call and also sets
 * _simpleStructureReport for the report being rendered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Data;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Structure.ModelTables;
using Reports.NewDocumentReport.Utils;
using ReportBase.ReportSet;
using ReportBase.Utils.KML;
using Services.Logger;
using Logic.Services.Reports;
using Common.Resources;
using ReportBase;
using ReportBase.Utils;
using Utils;
using Data.Files;

namespace Reports.NewDocumentReport.Structure
{
    internal class DataFilesGenerator : Generator<ExportedNode>
    {
        /// <summary>
        /// Resource text chosen by the carved flag; it is also the prefix of the section and table
        /// element ids.
        /// </summary>
        private readonly string _title;
        private readonly bool _isCarved;
        /// <summary>
        /// Overwritten on every GetDataFilesTable call and true only when the report's runtime type
        /// is exactly DOCReport, not a subclass.
        /// </summary>
        private bool _simpleStructureReport;

        public DataFilesGenerator(bool isCarved)
        {
            _isCarved = isCarved;
            _title = isCarved ?
                ResourceService.GetString("ReportsDocumentReportDocumentReportCarvedFiles") :
                ResourceService.GetString("ReportsDocumentReportDocumentReportDataFiles");
        }

        protected override IEnumerable<ISetGroup> ExtractData(StructureDocumentReport report)
        {
            // Only groups whose IsCarved equals this generator's flag are kept, so one instance
            // never mixes carved and regular files.
            foreach (var i in report.Set.ActiveTaggedNodeGroups.Where(i => i.IsCarved == _isCarved))
            {
                var firstN = i.FirstOrDefault();
                // Empty groups are skipped, so HasData can return true even though nothing is
                // yielded here.
                if (firstN == null) continue;

                // The first node's first tag selects which saved sort applies to the whole group.
                var tag = firstN.Tags.FirstOrDefault();
                IEnumerable<ExportedNode> sortedGroup;

                // A single report keeps the group's own order; every other path orders the nodes.
                if (report.IsSingleReport)
                {
                    sortedGroup = i;
                }
                else
                {
                    if (report.DefaultSortings)
                    {
                        sortedGroup = i.OrderBy(n => n.Node.Name);
                    }
                    else
                    {
                        // Saved sort descriptions are looked up per project, node type and tag;
                        // only the first description is used.
                        List<SortTableViewDescription> currentSort = SortManager.GetReportSortDescriptions(report.Set.Project.Guid, typeof(Node), null, tag);
                        if (currentSort != null && currentSort.Count() > 0)
                        {
                            // A property name without ".Node" gets a "Node." prefix so it resolves
                            // against ExportedNode, e.g. "Size" becomes "Node.Size".
                            string propertyName = currentSort[0].PropertyName.IndexOf(".Node") >= 0 ? currentSort[0].PropertyName : string.Format("Node.{0}", currentSort[0].PropertyName);
                            // An unknown property path falls back to ordering by node name instead
                            // of failing.
                            if (SortManager.MultiplePropertyExists(typeof(ExportedNode), propertyName))
                            {
                                // The order text is lower-cased before comparing, and any value
                                // other than "ascending" sorts descending.
                                if (currentSort[0].SortOrder.ToLower() == "ascending")
                            {
                                    sortedGroup = i.OrderBy(m => SortManager.OrderByMultiLevelProperty(propertyName, m));
                            }
                            else
                            {
                                sortedGroup = i.OrderByDescending(m => SortManager.OrderByMultiLevelProperty(propertyName, m));
                            }
                        }
                        else
                        {
                                sortedGroup = i.OrderBy(n => n.Node.Name);
                            }
                        }
                        else
                        {
                            sortedGroup = i.OrderBy(n => n.Node.Name);
                        }
                    }
                }
                // The ordered nodes go into a new group that copies only Name and Active from the
                // source group.
                var sortedGroupTagged = new TaggedNodeGroup(sortedGroup);
                sortedGroupTagged.Name = i.Name;
                sortedGroupTagged.Active = i.Active;

                var hashGroup = sortedGroupTagged;
                yield return hashGroup;
            }
        }

        protected override bool HasData(StructureDocumentReport report)
        {
            return report.Set.ActiveTaggedNodeGroups.Any(i => i.IsCarved == _isCarved);
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            // Copied into a list because the groups are enumerated several times below (All, Sum,
            // foreach).
            var groups = new List<ISetGroup>(SplitSetGroups(documentReport));

            // All is also true for an empty list, so no groups at all ends the section after the
            // log line.
            if (groups.All(n => n == null))
            {
                ServiceLog.Info("Structure generation: {0} tables - no data files", _isCarved ? "Carved data files" : "Data files");
                yield break;
            }

            string lastTag = null;

            bool isSplitReport = documentReport is HTMLReport && ((HTMLReport) documentReport).SplitHtml;
            // For split HTML with several reports, the section starts on a fresh page.
            if (isSplitReport && !documentReport.IsSingleReport) PageRepo.Instance.CurrentPageIndex++;

            foreach (SetGroup<ExportedNode> group in groups)
            {
                if (group == null)
                    continue;

                var tag = GetGroupTag(group);

                // Bookmark key from the group name, e.g. "Audio Files" becomes "audio_files".
                string bookmark = group.Name.ToLower().Replace(" ", "_");
                PageRepo.Instance.Add(bookmark, tag);

                // The section caption appears while lastTag is still null; its count sums the
                // nodes of all non-null groups.
                if (lastTag == null)
                {
                    var headerCaption = new Caption(_title, groups.Sum(n => n == null ? 0 : n.Count), null, Caption.CaptionSize.Big);
                    headerCaption.Id = _title.ToLower().Replace(" ", "-");
                    var headerCaptionElement = headerCaption;
                    PageRepo.Instance.SetPageIndexToElement(headerCaptionElement);
                    yield return headerCaptionElement;
                }

                lastTag = tag;

                ServiceLog.Info("Structure generation: {0} tables - {1}", _isCarved ? "Carved data files" : "Data files", tag);

                // Thumbnails are only for "Image", "Video" and "Image_CARVED"; a carved video tag
                // such as "Video_CARVED" gets none.
                var includeThumbnail = (tag == "Image" || tag == "Video" || tag == "Image_CARVED");

                // Row numbering starts at 0, and the caption count is this group's own size.
                IEnumerable<IElement> fileHeaderAndTable = GetDataFilesTable(group, documentReport, includeThumbnail, group.Count, 0);
                PageRepo.Instance.AddRangeBookmark(IdExtractor.Extract(fileHeaderAndTable));

                foreach (IElement t in fileHeaderAndTable)
                {
                    PageRepo.Instance.SetPageIndexToElement(t);
                    PageRepo.Instance.AddRangeBookmark(IdExtractor.Extract(t));

                    yield return t;
                }

                // Each group ends its page, so the next group starts on a new page index.
                PageRepo.Instance.CurrentPageIndex++;
            }
        }

        private string GetGroupTag(IEnumerable<ExportedNode> group)
        {
            if (group == null)
            {
                return null;
            }
            var ng = group as TaggedNodeGroup;
            if (ng != null)
            {
                // Tagged groups use their own tag plus a carved suffix, e.g. "Image" becomes
                // "Image_CARVED".
                return string.Format("{0}{1}", ng.Tag, _isCarved ? "_CARVED" : "");
            }
            // Other groups fall back to the first node's first tag, or null when the group is
            // empty.
            var n = group.FirstOrDefault();
            if (n != null)
            {
                return string.Format("{0}{1}", n.Tags.FirstOrDefault(), _isCarved ? "_CARVED" : "");
            }
            return null;
        }

        public IEnumerable<IElement> GetDataFilesTable(SetGroup<ExportedNode> group, StructureDocumentReport documentReport, bool includeThumbnail = false, int totalCountForTag = 0, int startIndex = 0, bool withoutCounter = false, bool withoutBookmarkColumn = false, bool tableOnly = false)
        {
            _simpleStructureReport = documentReport.GetType() == typeof(DOCReport);

            if (!tableOnly)
            {
            // The name is cut at the first "(", e.g. "Images (12)" gives "Images " with its
            // trailing space; a name starting with "(" stays whole.
            var name = group.Name.IndexOf("(") > 0 ? group.Name.Substring(0, group.Name.IndexOf("(")) : group.Name;

            var groupLocation = group.Where(i => i.Coordinate != null);
            IElement modelResultLink = null;

                // A KML link is attached to the caption only when at least one node has a
                // coordinate.
                if (groupLocation.Any())
                {
                    modelResultLink = LocationUtils.GetExternalKMLLink<ExportedNode, ExportedNodeKMLWriter>(groupLocation, name,
                documentReport);
                }

                // A positive totalCountForTag overrides the group's own count in the caption.
                var countCaption = new Caption(name, totalCountForTag > 0 ? totalCountForTag : group.Count(), modelResultLink, Caption.CaptionSize.Small, 1);
                countCaption.Id = PrepareTableId(name);
                yield return countCaption;
            }

            var columns = new List<ITableColumn>();

            // Insert index for the thumbnail: without a counter the columns are info, additional,
            // deleted, so index 2 (or 3 with the counter) places the thumbnail just before the
            // deleted column.
            int offset = 2;

            if (!withoutCounter)
                {
                columns.Add(new CounterColumn(startIndex));
                offset = 3;
            }

            columns.AddRange(new ITableColumn[]
            {
                new DataFileInfoColumn(0d, documentReport.Set.CalculateSha256, documentReport.Set.CalculateMd5),
                new DataFileAdditionalInfoColumn(0),
                new DataFileDeletedColumn(documentReport.ShowFullDeletedState)
            });

            if (includeThumbnail)
            {
                columns.Insert(offset, new DataFileThumbColumn(150));
            }

            if (!withoutBookmarkColumn)
            {
                // The bookmark column is added only when at least one node in the group is
                // bookmarked.
                if (documentReport.IsAnyBookmarked(group.Select(i => i.Node)))
                {
                    columns.Add(new DataFilesBookmarkColumn(documentReport.Set.Project, documentReport.DisableBookmarkLinks));
                }
            }

            var table = new Table<ExportedNode>(columns.ToArray());
            table.IncludeTranslations = documentReport.Set.IncludeTranslations;

            // Only the table-only mode asks for a regular header.
            table.IsRegularHeader = tableOnly;

            yield return table.Generate(group);
        }

        private string PrepareTableId(string id)
        {
            // Lower-cased and dash-joined, e.g. title "Data Files" with id "Images " gives
            // "data-files-images-".
            return (_title + (string.IsNullOrEmpty(id) ? string.Empty : " " + id)).ToLower().Replace(" ", "-");
        }
    }
}
