/*
 * Declares the table columns for Cookie models, covering name, value, domain, path, creation time
 * and expiry, each with a caption looked up through ResourceService. No formatters are attached,
 * so every cell shows the field as the table renders it by default.
 */
using Data.Models;
using Layouts;
using Common.Resources;

namespace WPFComponents.DataBinding.Models.Layouts
{
	[TableLayout(typeof(Cookie))]
	internal class CookieTableLayout : AbstractTableLayout
	{
		public CookieTableLayout()
		{
			// Name and Value use ColumnType.LongText while the rest use Text. Value gets the
			// widest fixed width at 300, and Name and Path set no Width.
			Columns.AddRange(new[]
			{
				new ColumnLayout {Name = "Name",  Caption = ResourceService.GetString("GlobalName"),  Type = ColumnType.LongText},
				new ColumnLayout {Name = "Value",  Caption = ResourceService.GetString("GlobalValue"),  Type = ColumnType.LongText, Width = 300},
              new ColumnLayout {Name = "Domain", Caption = ResourceService.GetString("CookieDomain"), Type = ColumnType.Text, Width = 150},
              new ColumnLayout {Name = "Path", Caption = ResourceService.GetString("GlobalPath"), Type = ColumnType.Text},
              new ColumnLayout {Name = "CreationTime", Caption = ResourceService.GetString("DataModelsCookieCreationTime"), Type = ColumnType.Text, Width = 160},
              new ColumnLayout {Name = "Expiry", Caption = ResourceService.GetString("CookieExpiry"), Type = ColumnType.Text, Width = 160},
			});
		}
	}
}
