/*
 * Registers a two-column text layout for DictionaryWord models, showing the word and its locale,
 * with captions read from localized resources and widths left unset.
 */
using Layouts;
using Layouts.ServiceProviders;
using Common.Resources;
using Data.Models;

namespace Presentation.DataBinding.Models.Layouts
{
    [TableLayout(typeof(DictionaryWord))]
    internal class DictionaryWordTableLayout: AbstractTableLayout
    {
        public DictionaryWordTableLayout()
        {
			Columns.AddRange(
				new ColumnLayout
				{
					Name = "Word",
					Caption = ResourceService.GetString("DictionaryWordWord"),
					Type = ColumnType.Text
				}, new ColumnLayout
				{
					Name = "Locale",
					Caption = ResourceService.GetString("DictionaryWordLocale"),
					Type = ColumnType.Text
				});
        }
    }
}
