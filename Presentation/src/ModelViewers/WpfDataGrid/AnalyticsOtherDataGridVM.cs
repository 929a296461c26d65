/*
 * Filters and sorts grid rows of the "other" analytics activity type. FilterItem drops rows of any
 * other view-model type and rows rejected by the inherited state filter. It then applies either
 * the simple text filter or the advanced per-field filter. GetFieldType tells the base class which
 * search field to build for each column, and those types must agree with the casts that FilterItem
 * makes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Analytics;
using Data.Models;
using Data.Models.Fields;
using Logic.Services.Reports;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;

namespace Presentation.ModelViewers.WpfDataGrid
{
    internal class AnalyticsOtherDataGridVM : AnalyticsDataGridVM
    {
        public AnalyticsOtherDataGridVM()
        {
            ShowExportToXml = false;
            ShowFilterDeleted = false;
            
        }

        protected override bool FilterItem(object item)
        {
            var activityModelVM = item as AnalyticsActivityOtherModelVM;
            if (activityModelVM == null)
            {
                return false;
            }

            if (!FilterBySelectedState(item))
            {
                return false;
            }

            // In simple mode an empty filter passes every row. Otherwise the filter is lower-cased
            // and matched as a substring against the contact names, the value and the counts; a
            // row passes if any one of them contains it.
            if (!IsAdvancedSearch)
            {
                //Simple filter
                if (string.IsNullOrEmpty(Filter))
                {
                    return true;
                }

                string searchFilter = Filter.ToLower();

                if (string.IsNullOrEmpty(searchFilter))
                {
                    return true;
                }

                if (
                    (activityModelVM.ContactNames != null && activityModelVM.ContactNames.Any(p => GetStringForSearch(p).Contains(searchFilter))) ||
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
                //Advanced filter
                IEnumerable<SearchField> fields = AdditionalSearchFields.Where(sf => sf.HasValue);
                // Each filled search field is tested against its matching property. Names not
                // handled here return true, so they never exclude a row.
                Func<SearchField, bool> test = f =>
                {
                    switch (f.Name)
                    {
                        case "InContacts":
                            return ((BooleanSearchField)f).Filter(activityModelVM.InContacts);
                        case "ContactNames":
                            if (activityModelVM.ContactNames != null)
                            {
                                // A row passes this field when at least one contact name matches;
                                // a row without a contact list fails it.
                                return activityModelVM.ContactNames.Any(p => ((TextSearchField)f).Filter(p));
                            }
                            return false;
                        case "Value":
                            return ((TextSearchField)f).Filter(activityModelVM.Value);
                        case "ChatCount":
                            return ((TextSearchField)f).Filter(activityModelVM.ChatCount.ToString());
                        case "CallCount":
                            return ((TextSearchField)f).Filter(activityModelVM.CallCount.ToString());
                        case "SMSCount":
                            return ((TextSearchField)f).Filter(activityModelVM.SMSCount.ToString());
                        case "TotalCount":
                            return ((TextSearchField)f).Filter(activityModelVM.TotalCount.ToString());
                        default:
                            return true;
                    }
                };

                // Fields are combined with AND. For example, InContacts set to true plus a
                // ContactNames text keeps only rows that are in contacts and also have a matching
                // name. With no filled fields, All returns true and every row passes.
                return fields.All(test);
            }

            // Reached only in simple mode, when none of the searched columns contains the filter
            // text.
            return false;
        }

        protected override Type GetFieldType(string name)
        {
            // InContacts gets a boolean search field and every other name a text field. This
            // mapping must match the casts in FilterItem's advanced test, or those casts would
            // throw.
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
            // Removing before adding leaves one sort description for the field, carrying the newly
            // chosen direction.
            SortManager.RemoveSortDescription(ProjectGuid, typeof(AnalyticsActivityOther), args.FieldName, null, null);
            SortManager.AddSortDescription(ProjectGuid, typeof(AnalyticsActivityOther), args.FieldName, args.Direction.ToString(), null, null);
        }
    }
}
