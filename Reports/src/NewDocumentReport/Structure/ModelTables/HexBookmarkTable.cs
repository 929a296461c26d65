/*
 * Lays out hex bookmarks as report table rows. GetColumns lazily yields seven columns in a fixed
 * order: a running counter, then source, offset, length, name, description and value. Each column
 * pairs a localized header with a lambda that turns one bookmark into a string element. Reorder
 * sorts the bookmarks by a text key built from the same source and content fields that the source
 * and name columns show.
 */
using System.Collections.Generic;
using System.Linq;

using Data.Memory;
using Data.Models;
using Common.Resources;

using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(HexBookmark))]
    class HexBookmarkTable : ModelTable<HexBookmark>
    {
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            yield return new CounterColumn(StartIndex);
            // The source is optional; when it has no content the cell is an empty string and the
            // range-name lookup is not called.
            yield return new TableColumn<HexBookmark, StringElement>(ResourceService.GetString("GlobalSource"), hb => new StringElement(hb.Source.HasContent ? MemoryRangeUtil.GetName(hb.Source.Value) : ""), 70);
            // The offset is printed as lowercase hex padded to eight digits, so 255 becomes
            // 0x000000ff; an absent offset gives an empty cell.
            yield return new TableColumn<HexBookmark, StringElement>(ResourceService.GetString("GlobalOffset"), hb => new StringElement(hb.Offset.HasContent ? string.Format("0x{0:x8}", hb.Offset.Value) : ""), 90);
            yield return new TableColumn<HexBookmark, StringElement>(ResourceService.GetString("GlobalLength"), hb => new StringElement(hb.Length), 60);
            yield return new TableColumn<HexBookmark, StringElement>(ResourceService.GetString("GlobalName"), hb => new StringElement(hb.Content), 150);
            yield return new TableColumn<HexBookmark, StringElement>(ResourceService.GetString("GlobalDescription"), hb => new StringElement(hb.Notes), 180);
            yield return new TableColumn<HexBookmark, StringElement>(ResourceService.GetString("GlobalValue"), hb => new StringElement(hb.TextValue.Value));
        }
        public override IEnumerable<HexBookmark> Reorder(IEnumerable<HexBookmark> items)
        {
            // The key joins the range name and the bookmark content with no separator, so source
            // "A" with name "B" gives the key "AB". A bookmark with neither part gets the empty
            // string and sorts first under the default string comparer. OrderBy keeps the input
            // order among equal keys.
            return items.OrderBy(hb =>
                                     {
                                         string res = "";
                                         if (hb.Source.HasContent)
                                         {
                                             res += MemoryRangeUtil.GetName(hb.Source.Value);
                                         }
                                         if (hb.Content.HasContent)
                                         {
                                             res += hb.Content.Value;
                                         }
                                         return res;
                                     });
        }
    }
}
