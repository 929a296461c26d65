/*
 * Defines the table layout for CalendarEntry records. The constructor sets a taller row height and
 * then adds fifteen string columns in a fixed display order. The repeat-related columns come last.
 * Captions are resolved through ResourceService when the layout is built.
 */
using Common.Resources;
using Data.Models;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// The attribute pairs this layout with CalendarEntry. The class name's spelling is what other
    /// code refers to, so it stays as written.
    /// </summary>
    [TableLayout(typeof(CalendarEntry))]
    class CalenderTableLayout : AbstractTableLayout
    {
        public CalenderTableLayout()
        {
            // Rows are 70 high, so multi-line values such as Details or Attendees have room to
            // show more than one line.
            RowHeight = 70;
            // Every column is 90 wide, so fifteen columns need 1350 in total. A new column with no
            // Width falls back to whatever ColumnLayout defaults to, not to 90. Several captions
            // reuse resource keys whose names belong to other views (EmailSubject, EmailPriority,
            // ClientDataDisplayHexDataDisplayDialogsBookmarkWindowLocation,
            // ClientDataDisplaySMSDataDisplayStatus). Editing those strings therefore also changes
            // this table's headers.
            Columns.AddRange(new[]
            {
                new ColumnLayout
                    {
                        // Column names are string literals. A typo here is not caught at compile
                        // time.
                        Name = "Category", 
                        Type = ColumnType.String, 
                        Caption = ResourceService.GetString("GlobalCategory"), 
                        Width = 90
                    },
                new ColumnLayout
                    {
                        Name = "Subject",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("EmailSubject"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "Location",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowLocation"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "Details",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("GlobalDetails"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "StartDate",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("GlobalStartDate"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "EndDate",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("GlobalEndDate"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "Attendees",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("GlobalAttendees"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "Reminder",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("GlobalReminder"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "Priority",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("EmailPriority"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "Status",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("ClientDataDisplaySMSDataDisplayStatus"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "Class",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("GlobalClass"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "RepeatRule",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("GlobalRepeatRule"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "RepeatUntil",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("GlobalRepeatUntil"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "RepeatDay",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("GlobalRepeatDay"),
                        Width = 90
                    },
                    new ColumnLayout
                    {
                        Name = "RepeatInterval",
                        Type = ColumnType.String,
                        Caption = ResourceService.GetString("GlobalRepeatInterval"),
                        Width = 90

                    }
            });
        }
    }
}
