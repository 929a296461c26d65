/*
 * Table layout for PoweringEvent rows, built from three fixed columns whose captions come from
 * string resources.
 */
using Common.Resources;
using Data.Models;
using Layouts;

namespace Presentation.DataBinding.Models.Layouts
{
    [TableLayout(typeof (PoweringEvent))]
    internal class PoweringEventTableLayout : AbstractTableLayout
    {
        public PoweringEventTableLayout()
        {
            // The columns show in this order: element, timestamp, event. Each one is a Field
            // column with a fixed width of 150, 200 or 100.
            Columns.AddRange(new[]
							{
								new ColumnLayout { Name = "Element", Caption = ResourceService.GetString("PoweringEventElement"), Type = ColumnType.Field, Width = 150, },
                                new ColumnLayout { Name = "TimeStamp", Caption = ResourceService.GetString("GlobalTimestamp"), Type = ColumnType.Field, Width = 200, },
                                new ColumnLayout { Name = "Event", Caption = ResourceService.GetString("PoweringEventEvent"), Type = ColumnType.Field, Width = 100, },
                            });
        }
    }
}
