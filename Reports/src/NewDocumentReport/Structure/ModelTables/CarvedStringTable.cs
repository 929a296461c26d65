/*
 * Builds the report table for carved strings, with a counter column, the string value, its source
 * and the deleted state, and sorts the rows by text.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Data.Models;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
	[ModelTable(typeof(CarvedString))]
	class CarvedStringTable : ModelTable<CarvedString>
	{
		public override IEnumerable<ITableColumn> GetColumns(string title)
		{
			yield return new CounterColumn(StartIndex);

			yield return new TableColumn<CarvedString, StringElement>(ResourceService.GetString("GlobalString"),
				d => new StringElement(d.Value));

			yield return new TableColumn<CarvedString, StringElement>(ResourceService.GetString("GlobalSource"),
				d => new StringElement(d.Source), 150);

			// When no Report is attached, the full deleted state is shown.
			yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
		}

		public override IEnumerable<CarvedString> Reorder(IEnumerable<CarvedString> items)
		{
			// Rows are ordered ascending by the string's inner Value text.
			return items.OrderBy(i => i.Value.Value);
		}
	}
}
