/*
 * Variant of the analytics grid for AnalyticsActivityOtherModelVM rows, with its own free-text and
 * advanced search over contact names, value and chat, call and SMS counts, and sort changes stored
 * under the AnalyticsActivityOther type.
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
  class AnalyticsOtherDataGridVM : AnalyticsDataGridVM
  {
    public AnalyticsOtherDataGridVM()
    {
      ShowExportToXml = false;
      ShowFilterDeleted = false;
    }

    protected override bool FilterItem(object item)
    {
      // base.FilterItem is not called, and any row that is not AnalyticsActivityOtherModelVM is
      // rejected before the selection-state check.
      var activityModelVM = item as AnalyticsActivityOtherModelVM;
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

        // The lowered text is matched with Contains against each search string; rows with null
        // ContactNames can still match on value or counts, and no match falls through to return
        // false.
        if ((activityModelVM.ContactNames != null && activityModelVM.ContactNames.Any(p => GetStringForSearch(p).Contains(searchFilter))) ||
          GetStringForSearch(activityModelVM.Value).Contains(searchFilter) ||
          GetStringForSearch(activityModelVM.ChatCount).Contains(searchFilter) ||
          GetStringForSearch(activityModelVM.CallCount).Contains(searchFilter) ||
          GetStringForSearch(activityModelVM.SMSCount).Contains(searchFilter) ||
          GetStringForSearch(activityModelVM.TotalCount).Contains(searchFilter))
        {
          return true;
        }
      }
      else
      {
        var enabledFields = AdditionalSearchFields.Where(sf => sf.HasValue);

        // All enabled fields must accept the row; ContactNames fails when the list is null,
        // unknown names pass, and the BooleanSearchField cast for InContacts relies on
        // GetFieldType below.
        return enabledFields.All(f =>
        {
          switch (f.Name)
          {
            case "InContacts":
              return ((BooleanSearchField)f).Filter(activityModelVM.InContacts);
            case "ContactNames":
              return activityModelVM.ContactNames == null ? false : activityModelVM.ContactNames.Any(p => ((TextSearchField)f).Filter(p));
            case "Value":
              return ((TextSearchField)f).Filter(activityModelVM.Value);
            case "ChatCount":
              return (((TextSearchField)f).Filter(activityModelVM.ChatCount.ToString()));
            case "CallCount":
              return (((TextSearchField)f).Filter(activityModelVM.CallCount.ToString()));
            case "SMSCount":
              return (((TextSearchField)f).Filter(activityModelVM.SMSCount.ToString()));
            case "TotalCount":
              return (((TextSearchField)f).Filter(activityModelVM.TotalCount.ToString()));
            default:
              return true;
          }
        });
      }

      return false;
    }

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
      // Same remove-then-add pattern as the base grid, using the AnalyticsActivityOther type with
      // both trailing arguments null.
      SortManager.RemoveSortDescription(ProjectGuid, typeof(AnalyticsActivityOther), args.FieldName, null, null);
      SortManager.AddSortDescription(ProjectGuid, typeof(AnalyticsActivityOther), args.FieldName, args.Direction.ToString(), null, null);
    }
  }
}
