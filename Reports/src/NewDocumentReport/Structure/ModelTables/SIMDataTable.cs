/*
 * Defines the report columns for SIMData rows: a counter, then the category, name and value as
 * plain strings, then a deleted-state column. Rows are sorted by name.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Models.TelephonyModels;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTableAttribute(typeof(SIMData))]
	internal class SIMDataTable : ModelTable<SIMData>
	{
		public SIMDataTable()
    {
    }

        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            yield return new CounterColumn(StartIndex);
            yield return new TableColumn<SIMData, Elements.Strings.StringElement>(ResourceService.GetString("GlobalCategory"), (d) => new Elements.Strings.StringElement(d.Category));
            yield return new TableColumn<SIMData, Elements.Strings.StringElement>(ResourceService.GetString("GlobalName"), (d) => new Elements.Strings.StringElement(d.Name));
            yield return new TableColumn<SIMData, Elements.Strings.StringElement>(ResourceService.GetString("GlobalValue"), (d) => new Elements.Strings.StringElement(d.Value));
            // Full deleted state is shown when no Report is attached or when the Report requests
            // it.
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

		public override IEnumerable<SIMData> Reorder(IEnumerable<SIMData> items)
		{
			// Ascending by name with the default string comparer. OrderBy is stable, so rows with
			// equal names keep their input order.
			return items.OrderBy(i => i.Name.Value);
		}
	}
}
