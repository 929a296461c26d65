/*
 * Declares three plain text columns for DictionaryWord models: the word, its locale and its
 * frequency, each with a localized caption and no formatter or fixed width.
 */
using Data.Models;
using Layouts;
using Common.Resources;

namespace WPFComponents.DataBinding.Models.Layouts
{
	[TableLayout(typeof(DictionaryWord))]
	internal class DictionaryWordTableLayout : AbstractTableLayout
	{
		public DictionaryWordTableLayout()
		{
			Columns.AddRange(new[]
			{
				new ColumnLayout {Name = "Word",  Caption = ResourceService.GetString("DictionaryWordWord"),  Type = ColumnType.Text},
              new ColumnLayout {Name = "Locale", Caption = ResourceService.GetString("DictionaryWordLocale"),  Type = ColumnType.Text},
              new ColumnLayout {Name = "Frequency", Caption = ResourceService.GetString("DictionaryWordFrequency"), Type = ColumnType.Text},
			});
		}
	}
}
