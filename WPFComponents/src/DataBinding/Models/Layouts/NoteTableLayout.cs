/*
 * Declares five text columns for Note records: title, summary, body, creation time and
 * modification time. Each caption comes from the resources, and each column has a fixed width, the
 * widest being Body at 300.
 */
using System.Windows;
using Data.Models;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a Note in a tableview.
    /// </summary>
    [TableLayout(typeof(Note))]
    internal class NoteTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NoteTableLayout" /> class.
        /// </summary>
        public NoteTableLayout() 
        {
            // Creation and Modification use the shared GlobalCreated and GlobalModified captions;
            // the widths add up to 970 (150 + 200 + 300 + 160 + 160).
            Columns.AddRange(new []
            {
                new ColumnLayout
                {
                    // No column sets WordWrap or a ValueFormatter, and the row height keeps its
                    // base value.
                    Name = "Title", Caption = Common.Resources.ResourceService.GetString("GlobalTitle"), Type = ColumnType.Text, Width = 150
                },
                new ColumnLayout
                {
                    Name = "Summary", Caption = Common.Resources.ResourceService.GetString("NoteSummary"), Type = ColumnType.Text, Width = 200
                },
                new ColumnLayout
                {
                    Name = "Body", Caption = Common.Resources.ResourceService.GetString("NoteBody"), Type = ColumnType.Text, Width = 300
                },
                new ColumnLayout 
                {
                    Name = "Creation", Caption = Common.Resources.ResourceService.GetString("GlobalCreated"), Type = ColumnType.Text, Width = 160 
                },
                new ColumnLayout 
                {
                    Name = "Modification", Caption = Common.Resources.ResourceService.GetString("GlobalModified"), Type = ColumnType.Text, Width = 160 
                },
            });
        }

        #endregion
    }
}
