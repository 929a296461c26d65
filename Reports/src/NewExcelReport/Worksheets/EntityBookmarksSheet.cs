/*
 * Lists entity bookmarks as a worksheet, sorted by creation date, with one row per bookmark. Each
 * row holds type, name, description and the created and modified timestamps, each split into a
 * date column and a time column. The type cell becomes a hyperlink when
 * NewExcelReport.GetBookmarkInfoById knows where the bookmarked row sits. IncludedGuids separately
 * gathers model ids from the set's active groups and keeps the result in a field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Data.Models;
using Logic.Services.Reports;
using ReportBase;
using ReportBase.ReportSet;
using Common.Resources;
using Reports.NewExcelReport.Infra;
using Utils.Types;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(EntityBookmark))]
    public class EntityBookmarksSheet : ModelSheet<EntityBookmark>
    {
        private readonly ReportService _reportService = ServiceManager.Get<ReportService>();

        private readonly bool _isExport;

        private IEnumerable<Guid> _includedGuids;

        public override Func<Set, IEnumerable<EntityBookmark>> ExtractionFunction
        {
            get
            {
                return set => set.Get<EntityBookmark>();
            }
        }

        /// <summary>
        /// The first call fills _includedGuids and every later call on the same instance returns
        /// that stored value, whatever set is passed. Because it is a LINQ query, it is evaluated
        /// again each time it is enumerated.
        /// </summary>
        public IEnumerable<Guid> IncludedGuids(Set set)
        {
            if (_includedGuids != null)
            {
                return _includedGuids;
            }

            // Two passes over the active groups. The first takes Model items and the second takes
            // ExportedNode items, using their Node. Both keep items where
            // ExclusionManager.IsExcluded is false and EntityFavoritesManager.IsExcluded is true.
            // The resulting ids are concatenated, and duplicates are kept.
            _includedGuids =
                    set.Groups.Where(g => g.Active).SelectMany(g => g.Cast<object>())
                       .Where(o => o is Data.Models.Model && !_reportService.ExclusionManager.IsExcluded(o) && _reportService.EntityFavoritesManager.IsExcluded(o))
                       .Select(i => ((Data.Models.Model)i).Id)
                       .Concat(set.Groups.Where(g => g.Active).SelectMany(g => g.Cast<object>())
                                   .Where(o => o is ExportedNode && !_reportService.ExclusionManager.IsExcluded(((ExportedNode)o).Node) && _reportService.EntityFavoritesManager.IsExcluded(((ExportedNode)o).Node))
                                   .Select(i => ((ExportedNode)i).Node.Id));

            return _includedGuids;
        }

        public override IEnumerable<EntityBookmark> DefaultOrder(IEnumerable<EntityBookmark> items)
        {
            return items.OrderBy(i => i.CreationDate);
        }

        private static readonly ExclusionManager ExclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalType"));
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new StringColumn(ResourceService.GetString("GlobalDescription"));
            // Headers are joined with a hyphen, so the created-date header reads
            // "<Created>-<Date>" in the current resource language.
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalCreated"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalCreated"), ResourceService.GetString("GlobalTime")));
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalModified"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalModified"), ResourceService.GetString("GlobalTime")));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            foreach (var item in items)
            {
                var mr = new ModelRow();
                // A null result means no bookmarked row location is known, so the type falls back
                // to plain text.
                var bookmarkInfo = NewExcelReport.GetBookmarkInfoById(item.BookmarkId);
                if (bookmarkInfo == null)
                {
                    mr.AddCell(new StringCellValue(item.EntityTypeName));
                }
                else
                {
                    // The link target is the cell held in bookmarkInfo.BookmarkeRowCell, and the
                    // third argument is a localized string.
                    mr.AddCell(new HyperlinkCellValue(item.EntityTypeName,bookmarkInfo.BookmarkeRowCell,ResourceService.GetString("EntityBookmarkGotoBookmarkedEntityRow")));
                }

                // Each timestamp is written twice: RealDateTimeCellValue fills the date column and
                // UtcCellValue fills the time column that follows it, matching the header pairs in
                // GetColumns.
                mr.AddCells(new StringCellValue(item.Name),
                                 new StringCellValue(item.Description),
                                 new RealDateTimeCellValue(item.CreationDate),
                                 new UtcCellValue(item.CreationDate),
                                 new RealDateTimeCellValue(item.LastModifiedDate),
                                 new UtcCellValue(item.LastModifiedDate));
                yield return mr;
            }
        }

        public override bool HasContent(Set set)
        {
            // While _isExport is true the sheet reports no content, even if the set holds
            // bookmarks.
            if (_isExport)
                return false;
            
            return set.HasData<EntityBookmark>();
        }

        public EntityBookmarksSheet()
        {
            SheetNumber = 2;
        }

        public override string Title
        {
            get { return ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks"); }
        }

        public override string MediaTag
        {
            get { return "EntityBookmark"; }
        }
    }
}
