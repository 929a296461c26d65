/*
 * Builds the voicemail worksheet. Voicemail items from the report set are listed with the newest
 * Timestamp first. Each row combines the model's fields with a file path looked up by item Id,
 * which becomes a clickable link. GetColumns defines eight headers, and GetRows emits eight cells
 * in the same order, so the two must change together.
 */
using Common.Resources;
using Data;
using Data.Models;
using Data.Models.TelephonyModels;
using Reports.NewExcelReport.Infra;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(Voicemail))]
    public class VoicemailModelSheet : ModelSheet<Voicemail>
    {
        public override IEnumerable<Voicemail> DefaultOrder(IEnumerable<Voicemail> items)
        {
            // The newest voicemail comes first, ordered by Timestamp.
            return items.OrderByDescending((i) => i.Timestamp.Value);
        }

        public override System.Func<ReportBase.ReportSet.Set, IEnumerable<Voicemail>> ExtractionFunction
        {
            get
            {
                return (set) =>
                {
                    return set.Get<Voicemail>();
                };
            }
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new StringColumn(ResourceService.GetString("GlobalFrom"));
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalTimestamp"), ResourceService.GetString("GlobalDate")));
            // The time half of the timestamp is a string column, while the date half is a
            // date-time column.
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalTimestamp"), ResourceService.GetString("GlobalTime")));
            yield return new StringColumn(ResourceService.GetString("GlobalDuration"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateLink"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));

        }

        public override IEnumerable<IModelRow> GetRows(ReportBase.ReportSet.Set set)
        {
            var items = GetItemsFromSet(set);

            foreach (var vm in items)
            {
                var row = new ModelRow(vm);

                // Duration is written as text. A missing duration gives an empty cell.
                var duration = vm.Duration.Value != null && vm.Duration.Value != null ? vm.Duration.Value.Value.ToString() : "";

                // The saved-file lookup by Id yields a pair whose second item is the path. With no
                // pair, the path and the file name stay empty. For example, a path ending in
                // "msg.amr" shows "msg.amr" as the link text.
                var pair = ReportBase.ReportSet.SaveLinksHelper.Helper.GetPath(vm.Id);
                var filepath = pair != null ? pair.Item2 : "";
                var filename = string.IsNullOrEmpty(filepath) ? "" : Path.GetFileName(filepath);
                // The sender shows as "Identifier Name" with nulls replaced by empty strings, so a
                // sender with only an identifier leaves a trailing space. A missing sender gives
                // an empty cell. The link cell is empty when no file name was found.
                row.AddCells(new StringCellValue(vm.Name),
                             new StringCellValue(
                                vm.From.HasContent ? string.Format("{0} {1}", vm.From.Value.Identifier.Value ?? "" , vm.From.Value.Name.Value ?? "" ) : "" ),
                             new RealDateTimeCellValue(vm.Timestamp.Value),
                             new UtcCellValue(vm.Timestamp.Value),
                             new StringCellValue(duration),
                             string.IsNullOrEmpty(filename) ? StringCellValue.Empty : new HyperlinkCellValue(filename, filepath),
                             new DeletedStateCellValue(vm.Deleted, showFullDeletedState: Report == null || Report.ShowFullDeletedState),
                             new EntityBookmarkInfoCellValue(vm));

                yield return row;
            }
        }

        /// <summary>
        /// Returning false lets the sheet be omitted when the set has no Voicemail data.
        /// </summary>
        public override bool HasContent(ReportBase.ReportSet.Set set)
        {
            return set.HasData<Voicemail>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsVoicemailPlural"); }
        }
    }
}
