/*
 * Table layout for Voicemail models. It defines four text columns (sender, name, timestamp and
 * duration), each with a localized caption and a fixed width, and registers itself for Voicemail
 * through the TableLayout attribute.
 */
using Common.Resources;
using Data.Models.TelephonyModels;
using Layouts;

namespace Presentation.DataBinding.Models.Layouts
{
	[TableLayout(typeof(Voicemail))]
	class VoicemailTableLayout : AbstractTableLayout
	{
		public VoicemailTableLayout()
		{
			Columns.AddRange(new[]
			{
				new ColumnLayout { Name = "From", Caption = ResourceService.GetString("GlobalFrom"), Type = ColumnType.Text, Width = 120 },
				new ColumnLayout { Name = "Name", Caption = ResourceService.GetString("GlobalName"), Type = ColumnType.Text, Width = 120 },
				new ColumnLayout { Name = "Timestamp", Caption = ResourceService.GetString("GlobalTimestamp"), Type = ColumnType.Text, Width = 160 },
				new ColumnLayout { Name = "Duration", Caption = ResourceService.GetString("GlobalDuration"), Type = ColumnType.Text, Width = 120 }
			});
		}
	}
}
