/*
 * Produces the bookmark worksheet for HexBookmark items taken from the set, with one row per
 * bookmark across eight columns. GetColumns and GetRows must keep those columns in the same order.
 * DefaultOrder sorts on a key built from the bookmark's source range name followed by its content,
 * and GetRows uses the same name lookup for the source cell. The offset is written as hexadecimal
 * text, and the deleted-state and bookmark-note cells close each row.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Memory;
using Data.Models;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(HexBookmark))]
    public class HexBookmarksModelSheet : ModelSheet<HexBookmark>
    {
        public override System.Func<Set, IEnumerable<HexBookmark>> ExtractionFunction
        {
            get { return set => set.Get<HexBookmark>(); }
        }

        public override IEnumerable<HexBookmark> DefaultOrder(IEnumerable<HexBookmark> items)
        {
            // The sort key joins the source name and the content into one string, and each part
            // adds nothing when it has no content. A bookmark with neither part sorts first under
            // the empty key. Bookmarks are grouped by source name before content only because the
            // name comes first in the string.
            return items.OrderBy(hb =>
                                     {
                                         var ret = "";
                                         if (hb.Source.HasContent)
                                         {
                                             ret += MemoryRangeUtil.GetName(hb.Source.Value);
                                         }
                                         if (hb.Content.HasContent)
                                         {
                                             ret += hb.Content.Value;
                                         }
                                         return ret;
                                     });
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalOffset"));
            yield return new StringColumn(ResourceService.GetString("GlobalLength"));
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new StringColumn(ResourceService.GetString("GlobalDescription"));
            yield return new StringColumn(ResourceService.GetString("GlobalValue"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            foreach (var bm in items)
            {
                // Uses the same name lookup as the sort key; without a source the cell is empty.
                var source = bm.Source.HasContent ? MemoryRangeUtil.GetName(bm.Source.Value) : string.Empty;
                var row = new ModelRow(bm);
                // Formats the offset as eight zero-padded lowercase hex digits, so offset 255
                // becomes 0x000000ff.
                row.AddCells(new StringCellValue(string.Format("0x{0:x8}", bm.Offset.Value)),
                             new StringCellValue(bm.Length), new StringCellValue(bm.Content), new StringCellValue(bm.Notes),
                             new StringCellValue(bm.TextValue), new StringCellValue(source),
                             new DeletedStateCellValue(bm.Deleted, Report == null || Report.ShowFullDeletedState),
                             new EntityBookmarkInfoCellValue(bm));
                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<HexBookmark>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsBookmarkPlural"); }
        }
    }
}
