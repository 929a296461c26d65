/*
 * Declares the table columns for Coordinate models: map, latitude, longitude, elevation and
 * comment, all plain text with localized captions. No formatters or widths are set, so each value
 * is shown as the table renders it by default.
 */
using Data.Models.LocationModels;
using Layouts;
using Common.Resources;

namespace WPFComponents.DataBinding.Models.Layouts
{
	[TableLayout(typeof(Coordinate))]
	internal class GPSFixesTableLayout : AbstractTableLayout
	{
		public GPSFixesTableLayout()
		{
			// Map is listed first, so it is the leftmost column.
			Columns.AddRange(new[]
			{
				new ColumnLayout {Name = "Map", Caption = ResourceService.GetString("ReportTemplateMap"),  Type = ColumnType.Text},
				new ColumnLayout {Name = "Latitude",  Caption = ResourceService.GetString("ReportTemplateLatitude"),  Type = ColumnType.Text},
				new ColumnLayout {Name = "Longitude", Caption = ResourceService.GetString("ReportTemplateLongitude"), Type = ColumnType.Text},
				new ColumnLayout {Name = "Elevation", Caption = ResourceService.GetString("ReportTemplateElevation"), Type = ColumnType.Text},
				new ColumnLayout {Name = "Comment", Caption = ResourceService.GetString("ClientPluginsPluginEditorComment"), Type = ColumnType.Text},
			});
		}
	}
}
