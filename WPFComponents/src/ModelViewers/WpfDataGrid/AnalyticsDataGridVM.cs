/*
 * Backs an analytics activity grid whose ExcludeItemsProvider is built over the table data, with
 * FilterItem as its predicate and the report-selection calls passed through to it. Two commands
 * mark or unmark the selected rows as filtered, then recompute IsFilterOn from every row and raise
 * IsFilterChanged, so listeners should read the flag when the event fires. FilterItem combines the
 * base filter, the selection state, and either a free-text search or an AND of advanced fields
 * whose types GetFieldType supplies.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Data.Analytics;
using Data.Models;
using Utils.Search;
using WPFComponents.DataVirtualization;
using WPFComponents.ImageTable;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;
using Logic.Services.Reports;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ModelViewers.WpfDataGrid
{
  class AnalyticsDataGridVM : WpfDataGridVM
  {
    public AnalyticsDataGridVM()
    {
      // Both commands are enabled only while at least one row is selected; selected rows that are
      // not AnalyticsActivityModelVMBase are skipped when they run.
      AddFilterCommand = new ActionCommand(ExecuteAddFilterCommand, CanExecuteAddFilterCommand);
      RemoveFilterCommand = new ActionCommand(ExecuteRemoveFilterCommand, CanExecuteRemoveFilterCommand);

      ShowBookmarkButtons = false;
      ShowExportToXml = false;
      ShowFilterDeleted = false;
      ShowTopPaneButton = true;
    }

    bool CanExecuteRemoveFilterCommand()
    {
      return SelectedItems.Any();
    }

    private void ExecuteRemoveFilterCommand()
    {
      foreach (AnalyticsActivityModelVMBase item in SelectedItems.OfType<AnalyticsActivityModelVMBase>())
      {
        item.IsFiltered = false;
      }

      RefreshFilterStatus();
    }

    bool CanExecuteAddFilterCommand()
    {
      return SelectedItems.Any();
    }

    private void ExecuteAddFilterCommand()
    {
      foreach (AnalyticsActivityModelVMBase item in SelectedItems.OfType<AnalyticsActivityModelVMBase>())
      {
        item.IsFiltered = true;
      }

      RefreshFilterStatus();
    }

    /// <summary>
    /// Scans all rows in the table data, not only the selected ones, so IsFilterOn stays true while
    /// any row is still marked.
    /// </summary>
    private void RefreshFilterStatus()
    {
      IsFilterOn = _tableData.Data.OfType<AnalyticsActivityModelVMBase>().Any(i => i.IsFiltered);
      InvokeIsFilterChanged();
    }

    public ICommand AddFilterCommand { get; protected set; }
    public ICommand RemoveFilterCommand { get; protected set; }

    /// <summary>
    /// Uses as, so this is null when ItemsProvider is another provider type; GetExcludedCount,
    /// SelectAllForReport and ExcludeAllFromReport all go through it.
    /// </summary>
    public ExcludeItemsProvider<AnalyticsActivityModelVMBase> AnalyticsItemsProvider
    {
      get
      {
        return ItemsProvider as ExcludeItemsProvider<AnalyticsActivityModelVMBase>;
      }
    }

    public bool IsFilterOn { get; set; }
    public event Action IsFilterChanged;

    public void InvokeIsFilterChanged()
    {
      var handler = IsFilterChanged;
      if (handler != null)
      {
        handler();
      }
    }

    protected override bool FilterItem(object item)
    {
      if (!base.FilterItem(item))
      {
        return false;
      }

      // Only AnalyticsActivityModelVM rows can pass here, even when the base filter accepts the
      // item.
      var activityModelVM = item as AnalyticsActivityModelVM;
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

        // A row matches if the lowered text occurs in the name or a count's search string, or if
        // searching any phone, email or other entry's data with this term returns a match; with no
        // match it falls through to the final return false.
        SearchTerm term = new SearchTerm(searchFilter, false, false);

        if (GetStringForSearch(activityModelVM.Name).Contains(term.SearchString) ||
            activityModelVM.PhoneEntries.SelectMany(m => m.Data.Search(term).Matches).Any() ||
            activityModelVM.EmailEntries.SelectMany(m => m.Data.Search(term).Matches).Any() ||
            activityModelVM.OtherEntries.SelectMany(m => m.Data.Search(term).Matches).Any() ||
            GetStringForSearch(activityModelVM.TotalCount).Contains(term.SearchString) ||
            GetStringForSearch(activityModelVM.PhoneCount).Contains(term.SearchString) ||
            GetStringForSearch(activityModelVM.EmailCount).Contains(term.SearchString) ||
            GetStringForSearch(activityModelVM.OthersCount).Contains(term.SearchString))
        {
          return true;
        }
      }
      else
      {
        // Only fields with a value take part and each must accept the row, so with Name and
        // TotalCount set a row needs both; with none set, All returns true and every row passes.
        // Unknown names pass, and the casts rely on GetFieldType giving IsContact a
        // BooleanSearchField and other names a TextSearchField.
        var enabledFields = AdditionalSearchFields.Where(sf => sf.HasValue);

        return enabledFields.All(f =>
        {
          switch (f.Name)
          {
            case "IsContact":
              return ((BooleanSearchField)f).Filter(activityModelVM.IsContact);
            case "Name":
              return ((TextSearchField)f).Filter(activityModelVM.Name);
            case "Phones":
              return activityModelVM.PhoneEntries.Any(pe => pe.Filter(((TextSearchField)f).Value));
            case "Emails":
              return activityModelVM.EmailEntries.Any(pe => pe.Filter(((TextSearchField)f).Value));
            case "OtherEntries":
              return activityModelVM.OtherEntries.Any(pe => pe.Filter(((TextSearchField)f).Value));
            case "TotalCount":
              return (((TextSearchField)f).Filter(activityModelVM.TotalCount.ToString()));
            case "PhoneCount":
              return (((TextSearchField)f).Filter(activityModelVM.PhoneCount.ToString()));
            case "EmailCount":
              return (((TextSearchField)f).Filter(activityModelVM.EmailCount.ToString()));
            case "OthersCount":
              return (((TextSearchField)f).Filter(activityModelVM.OthersCount.ToString()));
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
        case "IsContact":
          return typeof(BooleanSearchField);
        default:
          return typeof(TextSearchField);
      }
    }

    protected override void OnSelectItem(object item, bool select)
    {
      base.OnSelectItem(item, select);

      // Mirrors the grid selection onto the row's own IsSelected flag after the base has handled
      // it.
      AnalyticsActivityModelVMBase entryVM = item as AnalyticsActivityModelVMBase;
      if (entryVM != null)
      {
        entryVM.IsSelected = select;
      }
    }

    protected override ISelectableItemsProvider GetItemsProvider()
    {
      // The provider gets a new list built from the table data at this moment; rows added to
      // _tableData.Data afterwards are not in that list.
      return new ExcludeItemsProvider<AnalyticsActivityModelVMBase>(_tableData.Data.Cast<Object>().ToList(), SortHandler, FilterItem, null);
    }

    protected override int GetExcludedCount()
    {
      return AnalyticsItemsProvider.GetExcludedCount();
    }

    protected override void SelectAllForReport()
    {
      AnalyticsItemsProvider.SelectAllForReport();
    }

    protected override void ExcludeAllFromReport()
    {
      AnalyticsItemsProvider.ExcludeAllFromReport();
    }

    protected override void UpdateSortManager(GridSortEventArgs args)
    {
      // The field's description is removed and added again with the new direction, keyed by
      // project and the AnalyticsActivity type; the last argument stays null here, while the email
      // grid passes its account.
      SortManager.RemoveSortDescription(ProjectGuid, typeof(AnalyticsActivity), args.FieldName, null, null);
      SortManager.AddSortDescription(ProjectGuid, typeof(AnalyticsActivity), args.FieldName, args.Direction.ToString(), null, null);
    }
  }
}
