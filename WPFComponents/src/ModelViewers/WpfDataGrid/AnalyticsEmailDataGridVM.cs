/*
 * Email-account variant of the analytics grid: it reads the account from the first email row at
 * initialization, filters AnalyticsActivityEmailModelVM rows by email-specific fields, and stores
 * sort changes under the AnalyticsActivityEmail type together with that account.
 */
using System;
using System.Linq;
using WPFComponents.ImageTable;
using WPFComponents.ModelPresenter;
using Logic.Services.Reports;
using Data.Analytics;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.WPFGrid;

namespace WPFComponents.ModelViewers.WpfDataGrid
{
  class AnalyticsEmailDataGridVM : AnalyticsDataGridVM
  {
    string _account;

    public override void Initialize(object param)
    {
      base.Initialize(param);
      // Needs at least one AnalyticsActivityEmailModelVM in the data after base initialization,
      // since First throws otherwise; the account is read once and reused by UpdateSortManager.
      _account = _tableData.Data.OfType<AnalyticsActivityEmailModelVM>().First().Account;
    }

    protected override bool FilterItem(object item)
    {
      // base.FilterItem is not called, so the checks in AnalyticsDataGridVM and its base are
      // skipped; only the type check, selection state and the search below decide.
      var activityModelVM = item as AnalyticsActivityEmailModelVM;
      if (activityModelVM == null)
      {
        return false;
      }

      if (!FilterBySelectedState(item))
      {
        return false;
      }

      if (!IsAdvancedSearch)
      {
        if (string.IsNullOrEmpty(Filter))
        {
          return true;
        }

        string searchFilter = Filter.ToLower();
        
        if (string.IsNullOrEmpty(searchFilter))
        {
          return true;
        }

        // The lowered text is tested directly with Contains, without a SearchTerm; a null
        // ContactNames list is skipped, and no match falls through to return false.
        if (GetStringForSearch(activityModelVM.Account).Contains(searchFilter) ||
          GetStringForSearch(activityModelVM.CalendarCount).Contains(searchFilter) ||
          (activityModelVM.ContactNames != null && activityModelVM.ContactNames.Any(p => GetStringForSearch(p).Contains(searchFilter))) ||
          GetStringForSearch(activityModelVM.DraftCount).Contains(searchFilter) ||
          GetStringForSearch(activityModelVM.Email).Contains(searchFilter) ||
          GetStringForSearch(activityModelVM.SentCount).Contains(searchFilter) ||
          GetStringForSearch(activityModelVM.TotalCount).Contains(searchFilter) ||
          GetStringForSearch(activityModelVM.UnknownCount).Contains(searchFilter) ||
          GetStringForSearch(activityModelVM.IncomingCount).Contains(searchFilter))
        {
          return true;
        }
      }
      else
      {
        var enabledFields = AdditionalSearchFields.Where(sf => sf.HasValue);

        // Every enabled field must accept the row; a null ContactNames list fails the ContactNames
        // field, unknown names pass, and with no enabled fields every row passes.
        return enabledFields.All(f =>
        {
            switch (f.Name)
            {
              case "InContacts":
                return ((BooleanSearchField)f).Filter(activityModelVM.InContacts);
              case "Email":
                return ((TextSearchField)f).Filter(activityModelVM.Email);
              case "ContactNames":
                return activityModelVM.ContactNames == null ? false : activityModelVM.ContactNames.Any(p => ((TextSearchField)f).Filter(p));
              case "IncomingCount":
                return (((TextSearchField)f).Filter(activityModelVM.IncomingCount.ToString()));
              case "SentCount":
                return (((TextSearchField)f).Filter(activityModelVM.SentCount.ToString()));
              case "DraftCount":
                return (((TextSearchField)f).Filter(activityModelVM.DraftCount.ToString()));
              case "UnknownCount":
                return (((TextSearchField)f).Filter(activityModelVM.UnknownCount.ToString()));
              case "CalendarCount":
                return (((TextSearchField)f).Filter(activityModelVM.CalendarCount.ToString()));
              case "TotalCount":
                return (((TextSearchField)f).Filter(activityModelVM.TotalCount.ToString()));
              default:
                return true;
            }
          });
      }

      return false;
    }

    /// <summary>
    /// InContacts is the only boolean field, matching the BooleanSearchField cast in FilterItem;
    /// all other names get a TextSearchField.
    /// </summary>
    protected override Type GetFieldType(string name)
    {
      switch (name)
      {
        case "InContacts":
          return typeof(BooleanSearchField);
        default:
          return typeof(TextSearchField);
      }
    }

    protected override void UpdateSortManager(GridSortEventArgs args)
    {
      // Unlike the base grid, _account goes in the last argument of both calls, so the description
      // is passed along with the account as well as project and type.
      SortManager.RemoveSortDescription(ProjectGuid, typeof(AnalyticsActivityEmail), args.FieldName, null, _account);
      SortManager.AddSortDescription(ProjectGuid, typeof(AnalyticsActivityEmail), args.FieldName, args.Direction.ToString(), null, _account);
    }
  }
}
