/*
 * Builds the timeline worksheet, with one row per TimeLineModel taken from the set and sorted by
 * timestamp. Every cell value is fetched through GetTimeLineFieldValue with a TimeLineFields key
 * rather than through typed properties, so each value is checked or cast before it is written.
 * GetRows adds ten cells to each row, in the same order as the ten headers yielded by GetColumns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Aspose.Cells;
using Common.Resources;
using Data;
using Data.Core;
using Data.Models;
using Reports.Utils;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;
using Utils.Collections;
using Utils.Types;
using ViewModels;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// Timeline sheet mixing several model types; each row reads its values through the timeline
    /// field accessors.
    /// </summary>
    [ModelTable(typeof(TimeLineModel))]
    public class TimeLineModelSheet : ModelSheet<TimeLineModel>
    {
        /// <summary>
        /// Ten headers. GetRows adds its cells in this exact order, so changing one list without
        /// the other shifts every column.
        /// </summary>
        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalType"));
            yield return new StringColumn(ResourceService.GetString("GlobalDirection"));
            yield return new StringColumn(ResourceService.GetString("DataModelsAttachmentPlural"));
            yield return new StringColumn(ResourceService.GetString("DataModelsLocationPlural"));
            yield return new DateTimeColumn(ResourceService.GetString("GlobalDate"));
            yield return new StringColumn(ResourceService.GetString("GlobalTime"));
            yield return new StringColumn(ResourceService.GetString("CallLogParty"));
            yield return new BigStringColumn(ResourceService.GetString("GlobalDescription"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            foreach (var timeLineModel in items)
            {
                var row = new ModelRow(timeLineModel);
                // Looks up the description in two steps: GetTimeLineField gives the field name,
                // then GetFieldByName reads it. A null result is written as an empty cell further
                // down.
                var descField = timeLineModel.GetFieldByName(timeLineModel.GetTimeLineField(TimeLineFields.Description));
                // Any value that is not a List of Attachment counts as no attachments, and zero
                // attachments shows as an empty cell.
                var attachments = timeLineModel.GetTimeLineFieldValue(TimeLineFields.Attachments) as List<Attachment>;
                var attachmentsCount = attachments != null && attachments.Count > 0 ? attachments.Count.ToString() : string.Empty;
                // The position value is cast to string, so it must be a string or null; any text
                // counts as having a location.
                var hasPosition = string.IsNullOrEmpty((string) timeLineModel.GetTimeLineFieldValue(TimeLineFields.Position)) ? string.Empty : ResourceService.GetString("GlobalYes");
                // Date and Time both come from the same timestamp value, cast to TimeStamp, so
                // that field must hold one. Direction is read twice and written as empty when it
                // is null.
                row.AddCells(
                    new StringCellValue(ViewModelService.GetPluralName(timeLineModel.GetType())),
                    new StringCellValue(timeLineModel.GetTimeLineFieldValue(TimeLineFields.Direction) == null ? "" : timeLineModel.GetTimeLineFieldValue(TimeLineFields.Direction).ToString()),
                    new StringCellValue(attachmentsCount),
                    new StringCellValue(hasPosition),
                    new RealDateTimeCellValue((TimeStamp)timeLineModel.GetTimeLineFieldValue(TimeLineFields.TimeStamp)),
                    new UtcCellValue((TimeStamp)timeLineModel.GetTimeLineFieldValue(TimeLineFields.TimeStamp)),
                    new StringCellValue(GetPartiesString(timeLineModel.GetTimeLineFieldValue(TimeLineFields.Parties))),
                    descField == null ? StringCellValue.Empty : new StringCellValue(descField),
                    new DeletedStateCellValue(timeLineModel.Deleted, Report == null  || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(timeLineModel));
                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            // The sheet is written only when the set holds TimeLineModel data.
            return set.HasData<TimeLineModel>();
        }


        public override string Title
        {
            get { return ResourceService.GetString("WpfTreeViewTimeLine"); }
        }

        public override Func<Set, IEnumerable<TimeLineModel>> ExtractionFunction
        {
            get
            {
                // Extracts every TimeLineModel in the set, whatever its concrete type, so one
                // sheet can hold several kinds of items.
                return s => s.Get<TimeLineModel>();
            }
        }

        /// <summary>
        /// The sort key is typed object, so the ordering works only if the timestamp values can be
        /// compared with each other.
        /// </summary>
        public override IEnumerable<TimeLineModel> DefaultOrder(IEnumerable<TimeLineModel> items)
        {
            // Ascending by timestamp, unlike the SMS sheet, which is newest first.
            return items.OrderBy(i => i.GetTimeLineFieldValue(TimeLineFields.TimeStamp));
        }

        private static string GetPartiesString(object parties)
        {
            // Only a List<string> produces text. Any other value, including null, gives an empty
            // cell, and the list ["A","B"] gives "A\nB".
            if (parties is List<string>)
            {
                // One party per line in the cell.
                return string.Join("\n", ((List<string>) parties).Select(x => string.Format("{0}", x)).ToArray());
            }
            return string.Empty;
        }
        
        public TimeLineModelSheet()
        {
            // Fixed sheet number 1 is set here for every instance.
            SheetNumber = 1;
        }
    }
    
}
