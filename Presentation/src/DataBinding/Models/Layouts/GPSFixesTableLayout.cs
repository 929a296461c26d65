/*
 * Lays out Coordinate models as five text columns: map, latitude, longitude, elevation and
 * comment. Each caption is looked up in the localized resources when the layout is built.
 */
using Layouts;
using Layouts.ServiceProviders;
using Common.Resources;
using Data.Models.LocationModels;

namespace Presentation.DataBinding.Models.Layouts
{
    [TableLayout(typeof(Coordinate))]
    internal class GPSFixesTableLayout: AbstractTableLayout
    {
        public GPSFixesTableLayout()
        {
			// No column sets a width. The captions reuse report-template and plugin-editor
			// resource keys, so editing those strings also changes these headers.
			Columns.AddRange(
                new ColumnLayout
                    {
                        Name = "Map",
                        Caption = ResourceService.GetString("ReportTemplateMap"),
                        Type = ColumnType.Text
                    }, new ColumnLayout
                    {
                        Name = "Latitude",
                        Caption = ResourceService.GetString("ReportTemplateLatitude"),
                        Type = ColumnType.Text
                    }, new ColumnLayout
                    {
                        Name = "Longitude",
                        Caption = ResourceService.GetString("ReportTemplateLongitude"),
                        Type = ColumnType.Text
                    }, new ColumnLayout
                    {
                        Name = "Elevation",
                        Caption = ResourceService.GetString("ReportTemplateElevation"),
                        Type = ColumnType.Text
                    }, new ColumnLayout
                    {
                        Name = "Comment",
                        Caption = ResourceService.GetString("ClientPluginsPluginEditorComment"),
                        Type = ColumnType.Text
                    });
        }
    }
}
