/*
 * Sets up the table columns for LogEntry records: six text columns for Identifier, Application,
 * Severity, Body, TimeStamp and Source, in that order, each with a caption read from the
 * resources. The TableLayout attribute ties this class to the LogEntry type. No row height,
 * formatter or image list is set here, so those stay as AbstractTableLayout leaves them.
 */
using System.Windows;
using Data.Models;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a LogEntry in a tableview.
    /// </summary>
    [TableLayout(typeof(LogEntry))]
    public class LogEntryTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LogEntryTableLayout" /> class.
        /// </summary>
        public LogEntryTableLayout() 
        {
            // Only Severity and TimeStamp get a fixed width of 160; the other four columns set no
            // width.
            Columns.AddRange(new []
            {
                new ColumnLayout
                {
                    // Identifier and TimeStamp use shared Global resource keys, while Application,
                    // Severity and Body use keys specific to log entries.
                    Name = "Identifier", Caption = Common.Resources.ResourceService.GetString("GlobalIdentifier"), Type = ColumnType.Text
                },
                new ColumnLayout
                {
                    Name = "Application", Caption = Common.Resources.ResourceService.GetString("DataModelsLogEntryApplication"), Type = ColumnType.Text
                },
                new ColumnLayout
                {
                    Name = "Severity", Caption = Common.Resources.ResourceService.GetString("DataModelsLogEntrySeverity"), Type = ColumnType.Text, Width = 160
                },
                new ColumnLayout
                {
                    Name = "Body", Caption = Common.Resources.ResourceService.GetString("DataModelsLogEntryBody"), Type = ColumnType.Text
                },
                new ColumnLayout
                {
                    Name = "TimeStamp", Caption = Common.Resources.ResourceService.GetString("GlobalTimestamp"), Type = ColumnType.Text, Width = 160
                },
                new ColumnLayout 
                { 
                    Name = "Source", Caption = Common.Resources.ResourceService.GetString("GlobalSource"), Type = ColumnType.Text
                },
            });
        }

        #endregion
    }
}
