/*
 * Shows Email models with the MMS table layout, minus its Name column.
 */
using Data.Models;
using Layouts;
using Plugins;

namespace WPFComponents.DataBinding.Models.Layouts
{
	[TableLayout(typeof(Email))]
	internal class EmailTableLayout : MmsTableLayout
	{
		public EmailTableLayout()
		{
			// The base constructor has already added _nameColumnLayout to Columns, so removing
			// that same instance drops it while every other MMS column keeps its order.
			Columns.Remove(_nameColumnLayout);
		}
	}
}
