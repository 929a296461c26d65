/*
 * Builds the spreadsheet sheet for dictionary words. It takes every DictionaryWord from the report
 * set, keeps the order the set returns, and writes one row per word. The row cells match the five
 * columns declared in GetColumns: word, locale, frequency, deleted state and bookmark note.
 */
namespace Reports.NewExcelReport.Worksheets
{
    using System.Collections.Generic;

    using Common.Resources;

    using Data.Models;

    using Reports.NewExcelReport.Infra;

    [ModelTable(typeof(DictionaryWord))]
    public class DictionaryWordModelSheet : ModelSheet<DictionaryWord>
    {
        public override System.Func<ReportBase.ReportSet.Set, System.Collections.Generic.IEnumerable<DictionaryWord>> ExtractionFunction
        {
            get
            {
                return set => set.Get<DictionaryWord>();
            }
        }

        /// <summary>
        /// Dictionary words have no natural sort key here, so the items are passed through in set
        /// order.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<DictionaryWord> DefaultOrder(System.Collections.Generic.IEnumerable<DictionaryWord> items)
        {
            return items;
        }

        /// <summary>
        /// The column order here must match the order cells are added in GetRows, because cells are
        /// placed by position.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("DictionaryWordWord"));
            yield return new StringColumn(ResourceService.GetString("DictionaryWordLocale"));
            yield return new StringColumn(ResourceService.GetString("DictionaryWordFrequency"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(ReportBase.ReportSet.Set set)
        {
            var items = GetItemsFromSet(set);

            foreach (var item in items)
            {
                var row = new ModelRow(item);
                row.AddCells(new StringCellValue(item.Word));
                row.AddCells(new StringCellValue(item.Locale));
                row.AddCells(new StringCellValue(item.Frequency));
                // Passes true for the full deleted state when no Report is attached, so a sheet
                // built outside a report shows full detail.
                row.AddCells(new DeletedStateCellValue(item.Deleted, Report == null || Report.ShowFullDeletedState));
                // The bookmark cell is added on its own after the four AddCells calls, so it lands
                // in the fifth column, BigStringColumn.
                row.AddCell(new EntityBookmarkInfoCellValue(item));
                yield return row;
            }
        }

        public override bool HasContent(ReportBase.ReportSet.Set set)
        {
            return set.HasData<DictionaryWord>();
        }

        public override string Title
        {
            get
            {
                return ResourceService.GetString("DataModelsDictionaryWordPlural");
            }
        }
    }
}
