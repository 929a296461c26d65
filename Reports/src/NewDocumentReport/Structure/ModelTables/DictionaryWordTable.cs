/*
 * Lays out DictionaryWord records as a report table. It has a counter column, then word, locale
 * and frequency text columns, then a deleted-state column. Rows keep the order in which they are
 * supplied.
 */
using System.Collections.Generic;

using Common.Resources;

using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators.Tables;

using Data.Fields;
using Data.Models;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
	[ModelTable(typeof(DictionaryWord))]
	internal class DictionaryWordTable : ModelTable<DictionaryWord>
	{
		#region Column related

        public override IEnumerable<ITableColumn> GetColumns(string title)
		{
			// Row numbers start at the table's StartIndex.
			yield return new CounterColumn(StartIndex);

			yield return new TableColumn<DictionaryWord, StringElement>(
				ResourceService.GetString("DictionaryWordWord"),
				d => new StringElement(d.Word));

			yield return new TableColumn<DictionaryWord, StringElement>(
                ResourceService.GetString("DictionaryWordLocale"),
                d => new StringElement(d.Locale),
                0,
                true);

			yield return new TableColumn<DictionaryWord, StringElement>(
                ResourceService.GetString("DictionaryWordFrequency"), 
                d => new StringElement(d.Frequency),
                150,
                true);

			// The full deleted state is shown whenever no Report is attached; otherwise the
			// report's ShowFullDeletedState setting decides.
			yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState, 0);
		}

		public override IEnumerable<DictionaryWord> Reorder(IEnumerable<DictionaryWord> items)
		{
			// Returns the sequence unchanged, so rows appear in input order.
			return items;
		}

		#endregion
	}
}
