/*
 * Filters and sorts rows of an analytics grid whose items are phone activity records. FilterItem
 * is the row predicate: it rejects non-phone items and rows failing the shared selected-state
 * filter, then applies either per-field advanced search or a single free-text filter across the
 * columns. GetFieldType tells the base class which search field type to create for each column
 * name, and FilterItem's casts rely on that mapping. UpdateSortManager forwards a grid sort change
 * to the reports sort manager for the phone activity data type.
 */
using System;
using System.Linq;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;

namespace WPFComponents.ModelViewers.WpfDataGrid
{
	internal class AnalyticsPhoneDataGridVM : AnalyticsDataGridVM
	{

		#region Filtering

		protected override bool FilterItem(object item)
		{
			// Items of any other type never pass, whatever the filter settings.
			var activityModelVM = item as AnalyticsActivityPhoneModelVM;
			if (activityModelVM == null)
			{
				return false;
			}

			// The selected-state check runs before either search mode, so a row hidden by it
			// cannot be brought back by a matching search.
			if (!this.FilterBySelectedState(item))
			{
				return false;
			}

			// Advanced mode ignores fields without a value and requires every remaining field to
			// match, so with no filled fields every row passes. Each field is dispatched by name,
			// and the casts assume GetFieldType created a BooleanSearchField for InContacts and a
			// TextSearchField otherwise. Numeric counts are compared as their ToString text, a
			// null ContactNames list fails that field, and any unrecognised name other than Phone
			// passes. In simple mode an empty Filter passes every row; otherwise the row passes
			// when the lowercased Filter occurs in the search string of any one column or any
			// contact name.
			return IsAdvancedSearch
						? AdditionalSearchFields.Where(sf => sf.HasValue).All(f =>
								f.Name == "InContacts"
								? ((BooleanSearchField)f).Filter(activityModelVM.InContacts)
								: f.Name == "ContactNames"
								? activityModelVM.ContactNames != null && activityModelVM.ContactNames.Any(p => ((TextSearchField)f).Filter(p))
								: f.Name == "DraftMMSCount"
								? ((TextSearchField)f).Filter(activityModelVM.DraftMMSCount.ToString())
								: f.Name == "DraftSMSCount"
								? ((TextSearchField)f).Filter(activityModelVM.DraftSMSCount.ToString())
								: f.Name == "IncomingCount"
								? ((TextSearchField)f).Filter(activityModelVM.IncomingCount.ToString())
								: f.Name == "OutgoingCount"
								? ((TextSearchField)f).Filter(activityModelVM.OutgoingCount.ToString())
								: f.Name == "ReceivedMMSCount"
								? ((TextSearchField)f).Filter(activityModelVM.ReceivedMMSCount.ToString())
								: f.Name == "ReceivedSMSCount"
								? ((TextSearchField)f).Filter(activityModelVM.ReceivedSMSCount.ToString())
								: f.Name == "SentMMSCount"
								? ((TextSearchField)f).Filter(activityModelVM.SentMMSCount.ToString())
								: f.Name == "SentSMSCount"
								? ((TextSearchField)f).Filter(activityModelVM.SentSMSCount.ToString())
								: f.Name == "TotalCallsDuration"
								? ((TextSearchField)f).Filter(activityModelVM.TotalCallsDuration.ToString())
								: f.Name == "TotalCallsCount"
								? ((TextSearchField)f).Filter(activityModelVM.TotalCallsCount.ToString())
								: f.Name == "TotalMMSCount"
								? ((TextSearchField)f).Filter(activityModelVM.TotalMMSCount.ToString())
								: f.Name == "TotalSMSCount"
								? ((TextSearchField)f).Filter(activityModelVM.TotalSMSCount.ToString())
								: f.Name == "UnknownMMSCount"
								? ((TextSearchField)f).Filter(activityModelVM.UnknownMMSCount.ToString())
								: f.Name == "UnknownSMSCount"
								? ((TextSearchField)f).Filter(activityModelVM.UnknownSMSCount.ToString())
								: f.Name == "UnknownCount"
								? ((TextSearchField)f).Filter(activityModelVM.UnknownCount.ToString())
								: f.Name == "MissedCount"
								? ((TextSearchField)f).Filter(activityModelVM.MissedCount.ToString())
								: f.Name == "TotalCount"
								? ((TextSearchField)f).Filter(activityModelVM.TotalCount.ToString())
								: f.Name != "Phone" || ((TextSearchField)f).Filter(activityModelVM.Phone.ToString()))
						: string.IsNullOrEmpty(Filter)
								||
								(GetStringForSearch(activityModelVM.Phone).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.InContacts).Contains(Filter.ToLower()) ||
									(activityModelVM.ContactNames != null && activityModelVM.ContactNames.Any(p => GetStringForSearch(p).Contains(Filter.ToLower()))) ||
									GetStringForSearch(activityModelVM.DraftMMSCount).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.DraftSMSCount).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.IncomingCount).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.OutgoingCount).Contains(Filter.ToLower()) ||

									GetStringForSearch(activityModelVM.ReceivedMMSCount).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.ReceivedSMSCount).Contains(Filter.ToLower()) ||

									GetStringForSearch(activityModelVM.SentMMSCount).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.SentSMSCount).Contains(Filter.ToLower()) ||

									GetStringForSearch(activityModelVM.TotalCallsDuration).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.TotalCallsCount).Contains(Filter.ToLower()) ||

									GetStringForSearch(activityModelVM.TotalMMSCount).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.TotalSMSCount).Contains(Filter.ToLower()) ||

									GetStringForSearch(activityModelVM.UnknownCount).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.UnknownMMSCount).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.UnknownSMSCount).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.MissedCount).Contains(Filter.ToLower()) ||
									GetStringForSearch(activityModelVM.TotalCount).Contains(Filter.ToLower()));
		}

		protected override Type GetFieldType(string name)
		{
			// Only InContacts is boolean; every other name, including unknown ones, gets a text
			// field.
			switch (name)
			{
				case "InContacts":
					return typeof(BooleanSearchField);
				default:
					return typeof(TextSearchField);
			}
		}

		#endregion

		protected override void UpdateSortManager(GridSortEventArgs args)
		{
			// Removing the existing description for this field before adding the new one keeps a
			// single sort entry per field; reversing the order would remove the entry just added.
			Logic.Services.Reports.SortManager.RemoveSortDescription(ProjectGuid, typeof(Data.Analytics.AnalyticsActivityPhone), args.FieldName, null, null);
			Logic.Services.Reports.SortManager.AddSortDescription(ProjectGuid, typeof(Data.Analytics.AnalyticsActivityPhone), args.FieldName, args.Direction.ToString(), null, null);
		}

	}
}
