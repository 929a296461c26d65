using Data.Models.ApplicationModels;
using Layouts;
using Plugins;
using Common.Resources;

namespace WPFComponents.DataBinding.Models.Layouts
{
	[TableLayout(typeof(InstalledApplication))]
    class InstalledApplicationTableLayout : AbstractTableLayout
    {
        public InstalledApplicationTableLayout()
        {
            // Rows are 70 high, the same as the MMS layout, which leaves room for wrapped text
            // such as long descriptions.
            RowHeight = 70;

            Columns.AddRange(new[]
			{
				new ColumnLayout {Name = "Name",  Type = ColumnType.Text,  Caption = ResourceService.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorName"),  Width = 140},
                new ColumnLayout {Name = "Description",  Type = ColumnType.Text,  Caption = ResourceService.GetString("GlobalDescription"), Width = 140 },
                new ColumnLayout {Name = "Version",  Type = ColumnType.Text,  Caption = ResourceService.GetString("GlobalVersion"),  Width = 140},
                new ColumnLayout {Name = "Identifier",   Type = ColumnType.Text,  Caption = ResourceService.GetString("GlobalIdentifier"), Width = 140},
				new ColumnLayout {Name = "PurchaseDate",Type = ColumnType.Text,  Caption = ResourceService.GetString("LayoutsInstalledApplicationTableLayoutPurchaseDate"), Width = 140},
                new ColumnLayout {Name = "Copyright",  Type = ColumnType.Text,  Caption = ResourceService.GetString("ClientAboutCopyright"), Width = 140},
			});
        }
    }
}
