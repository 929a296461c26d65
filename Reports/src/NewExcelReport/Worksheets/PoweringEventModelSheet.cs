using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Models;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;
using Reports.Utils;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// One worksheet of power-on and power-off events, oldest first.
    /// </summary>
    [ModelTable(typeof(PoweringEvent))]
    class PoweringEventModelSheet : ModelSheet<PoweringEvent>
    {
        public override Func<Set, IEnumerable<PoweringEvent>> ExtractionFunction
        {
            get { return set => set.Get<PoweringEvent>(); }
        }

        public override IEnumerable<PoweringEvent> DefaultOrder(IEnumerable<PoweringEvent> items)
        {
            // Reads TimeStamp.Value for every item, so each event is expected to carry a
            // timestamp.
            return items.OrderBy(i => i.TimeStamp.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("PoweringEventElement"));
            yield return new StringColumn(ResourceService.GetString("GlobalTimestamp"));
            yield return new StringColumn(ResourceService.GetString("PoweringEventEvent"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        /// <summary>
        /// Element and Event are read through Value and shown as localized enum names.
        /// </summary>
        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);

            foreach (var card in items)
            {
                var row = new ModelRow(card);

                // Five cells in the same order as GetColumns; changing one list without the other
                // shifts every later column.
                row.AddCells(
                    new StringCellValue(EnumHelper.ToLocalizedString(card.Element.Value)),
                    new UtcCellValue(card.TimeStamp.Value),
                    new StringCellValue(EnumHelper.ToLocalizedString(card.Event.Value)),
                    new DeletedStateCellValue(card.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(card));

                yield return row;

            }
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<PoweringEvent>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsPoweringEventPlural"); }
        }
    }
}
