/*
 * Shows powering events as report rows, newest first. Each row holds the element involved and the
 * event (both converted with ToLocalizedString), the timestamp as text, and the deleted state.
 */
using System.Collections.Generic;
using System.Linq;

using Data.Models;

using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.Utils;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(PoweringEvent))]
    class PoweringEventTable : ModelTable<PoweringEvent>
    {
        #region ModelTable Members
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            yield return new CounterColumn(StartIndex);
            string ElementStr = Common.Resources.ResourceService.GetString("PoweringEventElement");
            // Element and event read Value before localizing, whereas the timestamp column calls
            // the field's own ToString.
            yield return new TableColumn<PoweringEvent, StringElement>(ElementStr, d => new StringElement(d.Element.Value.ToLocalizedString()));
            string TimeStampStr = Common.Resources.ResourceService.GetString("GlobalTimestamp");
            yield return new TableColumn<PoweringEvent, StringElement>(TimeStampStr, d => new StringElement(d.TimeStamp.ToString()));
            string EventStr = Common.Resources.ResourceService.GetString("PoweringEventEvent");
            yield return new TableColumn<PoweringEvent, StringElement>(EventStr, d => new StringElement(d.Event.Value.ToLocalizedString()));
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        public override IEnumerable<PoweringEvent> Reorder(IEnumerable<PoweringEvent> items)
        {
            // Descending by timestamp value, so the latest event gets the first counter number.
            return items.OrderByDescending(i => i.TimeStamp.Value);
        }

        #endregion
    }
}
