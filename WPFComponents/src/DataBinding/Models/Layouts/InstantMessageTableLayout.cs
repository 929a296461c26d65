/*
 * Declares the table layout for InstantMessage models, with sender, recipient, body, timestamp and
 * source application columns, all plain text with localized captions.
 */
using Data.Models;
using Layouts;
using Common.Resources;

namespace WPFComponents.DataBinding.Models.Layouts
{
	[TableLayout(typeof(InstantMessage))]
	internal class InstantMessageTableLayout : AbstractTableLayout
	{
		public InstantMessageTableLayout()
		{
		    // Rows are 50 high, less than the 70 used for MMS and email rows.
		    RowHeight = 50;

			Columns.AddRange(new[]
			{
				new ColumnLayout {Name = "From", Type = ColumnType.Text, Caption = ResourceService.GetString("GlobalFrom"), Width = 90},
				new ColumnLayout {Name = "To", Caption = ResourceService.GetString("GlobalTo"), Type = ColumnType.Text, Width = 90},
				new ColumnLayout {Name = "Body", Caption = ResourceService.GetString("InstantMessageBody"), Type = ColumnType.Text, Width = 250},
				new ColumnLayout {Name = "TimeStamp", Caption = ResourceService.GetString("GlobalTimestamp"), Type = ColumnType.Text, Width = 160},
				new ColumnLayout {Name = "SourceApplication", Caption = ResourceService.GetString("InstantMessageSourceApplication"), Type = ColumnType.Text, Width = 90}
			});
		}
	}
}
