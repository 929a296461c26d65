/*
 * Filters and sorts phone activity analytics rows in a data grid. FilterItem first applies the
 * base selection-state check, then either a free-text match across every column or an advanced
 * search in which each filled-in field must match its column. GetFieldType decides which
 * search-field kind each column gets, and UpdateSortManager records the sort per project for the
 * phone activity type.
 */
using System.Linq;
using Data.Analytics;
using Logic.Services.Reports;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;

namespace Presentation.ModelViewers.WpfDataGrid
{
	internal class AnalyticsPhoneDataGridVM : AnalyticsDataGridVM
	{
		// Fields without a matching entry here do not restrict the advanced search.
		private static readonly string[] KnownSearchFields =
		{
			"InContacts", "ContactNames", "DraftMMSCount", "DraftSMSCount", "IncomingCount", "OutgoingCount",
			"ReceivedMMSCount", "ReceivedSMSCount", "SentMMSCount", "SentSMSCount", "TotalCallsDuration",
			"TotalCallsCount", "TotalMMSCount", "TotalSMSCount", "UnknownMMSCount", "UnknownSMSCount",
			"UnknownCount", "MissedCount", "TotalCount", "Phone"
		};

		/// <summary>
		/// Rows that are not AnalyticsActivityPhoneModelVM, or that fail FilterBySelectedState, are
		/// hidden before any text is examined.
		/// </summary>
		protected override bool FilterItem( object item )
		{
			var activityModelVM = item as AnalyticsActivityPhoneModelVM;
			if ( activityModelVM == null )
			{
				return false;
			}
			if ( !FilterBySelectedState( item ) )
			{
				return false;
			}
			if ( !IsAdvancedSearch )
			{
				// An empty filter shows every row that passed the state check.
				if ( string.IsNullOrEmpty( Filter ) )
				{
					return true;
				}
				var searchFilter = Filter.ToLower();
				if ( string.IsNullOrEmpty( searchFilter ) )
				{
					return true;
				}
				// Each column's search string is tested with Contains against the lower-cased
				// filter, so the filter matches when it appears anywhere inside a column's string.
				// One matching column is enough to keep the row, and a null ContactNames list
				// simply does not match.
				if ( GetStringForSearch( activityModelVM.Phone ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.InContacts ).Contains( searchFilter )
					|| ( activityModelVM.ContactNames != null && activityModelVM.ContactNames.Any( p => GetStringForSearch( p ).Contains( searchFilter ) ) )
					|| GetStringForSearch( activityModelVM.DraftMMSCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.DraftSMSCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.IncomingCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.OutgoingCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.ReceivedMMSCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.ReceivedSMSCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.SentMMSCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.SentSMSCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.TotalCallsDuration ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.TotalCallsCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.TotalMMSCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.TotalSMSCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.UnknownCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.UnknownMMSCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.UnknownSMSCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.MissedCount ).Contains( searchFilter )
					|| GetStringForSearch( activityModelVM.TotalCount ).Contains( searchFilter ) )
				{
					return true;
				}
			}
			else
			{
				// Only fields that have a value take part; with none, All returns true and every
				// row passes.
				var fields = AdditionalSearchFields.Where( sf => sf.HasValue );
				// For each field at most one name clause applies: the row passes that field when
				// the named column satisfies the field's Filter, and a name missing from
				// KnownSearchFields passes without a check. Example: with Phone and MissedCount
				// both set, both Filter calls must succeed to keep the row. ContactNames passes if
				// any one name matches. The casts expect InContacts to be a BooleanSearchField and
				// the rest TextSearchField, the types GetFieldType gives these names.
				return
					fields.All(
						f =>
						( ( f.Name == "InContacts" )
							&& ( (BooleanSearchField)f ).Filter( activityModelVM.InContacts ) )
						|| ( ( f.Name == "ContactNames" ) && activityModelVM.ContactNames != null
							&& activityModelVM.ContactNames.Any( p => ( (TextSearchField)f ).Filter( p ) ) )
						|| ( ( f.Name == "DraftMMSCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.DraftMMSCount.ToString() ) )
						|| ( ( f.Name == "DraftSMSCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.DraftSMSCount.ToString() ) )
						|| ( ( f.Name == "IncomingCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.IncomingCount.ToString() ) )
						|| ( ( f.Name == "OutgoingCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.OutgoingCount.ToString() ) )
						|| ( ( f.Name == "ReceivedMMSCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.ReceivedMMSCount.ToString() ) )
						|| ( ( f.Name == "ReceivedSMSCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.ReceivedSMSCount.ToString() ) )
						|| ( ( f.Name == "SentMMSCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.SentMMSCount.ToString() ) )
						|| ( ( f.Name == "SentSMSCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.SentSMSCount.ToString() ) )
						|| ( ( f.Name == "TotalCallsDuration" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.TotalCallsDuration.ToString() ) )
						|| ( ( f.Name == "TotalCallsCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.TotalCallsCount.ToString() ) )
						|| ( ( f.Name == "TotalMMSCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.TotalMMSCount.ToString() ) )
						|| ( ( f.Name == "TotalSMSCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.TotalSMSCount.ToString() ) )
						|| ( ( f.Name == "UnknownMMSCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.UnknownMMSCount.ToString() ) )
						|| ( ( f.Name == "UnknownSMSCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.UnknownSMSCount.ToString() ) )
						|| ( ( f.Name == "UnknownCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.UnknownCount.ToString() ) )
						|| ( ( f.Name == "MissedCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.MissedCount.ToString() ) )
						|| ( ( f.Name == "TotalCount" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.TotalCount.ToString() ) )
						|| ( ( f.Name == "Phone" )
							&& ( (TextSearchField)f ).Filter( activityModelVM.Phone.ToString() ) )
						|| !KnownSearchFields.Contains( f.Name ) );
			}
			// Reached only when the free-text search matched no column.
			return false;
		}

		/// <summary>
		/// Only InContacts maps to a boolean search field; every other name, unknown ones included,
		/// gets a text field.
		/// </summary>
		protected override System.Type GetFieldType( string name )
		{
			switch ( name )
			{
				case "InContacts":
					return typeof ( BooleanSearchField );
			}
			return typeof(TextSearchField);
		}

		/// <summary>
		/// The field's sort description is removed first and then added back with the grid's new
		/// direction, keyed by project and AnalyticsActivityPhone.
		/// </summary>
		protected override void UpdateSortManager( GridSortEventArgs args )
		{
			SortManager.RemoveSortDescription( ProjectGuid, typeof( AnalyticsActivityPhone ), args.FieldName );
			SortManager.AddSortDescription( ProjectGuid, typeof( AnalyticsActivityPhone ), args.FieldName, args.Direction.ToString() );
		}
	}
}
