/*
 * Lets a configuration page edit default option values for each report type, plus a common set
 * stored under the MultipleReport type. A ReportTypeSelectorViewModel, created on the first
 * Refresh, reports selection changes, and the handler loads that report type's options into Items.
 * Options are cached per type in _configs, so edits made under one report survive switching to
 * another, and SavePage updates and saves every cached config. A property change on any bound
 * option marks the page dirty, except while Items is being swapped after a selection change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Helpers.Config;
using ReportBase;
using WPFComponents.Utils.MVVM;
using WPFComponents.ConfigurationViews;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
    public class ReportDefaultsConfigurationViewModel : ConfigurationViewModel
    {

        private const string ITEMS = "Items";
        private const string COMMONITEMS = "CommonItems";

        /// <summary>
        /// True only while SelectedReportChanged swaps Items, so changes raised during that swap
        /// don't set IsDirty.
        /// </summary>
        private bool _reportChanged;

         private IEnumerable<IConfigOption> _items;
         /// <summary>
         /// One ReportDefaultConfig per report type, created on demand by GetConfig and emptied by
         /// ReloadItems. Its contents are exactly what SavePage writes.
         /// </summary>
         private readonly Dictionary<System.Type, ReportDefaultConfig> _configs = new Dictionary<System.Type, ReportDefaultConfig>();
         private IEnumerable<IConfigOption> _commonItems;

        public ReportDefaultsConfigurationViewModel()
        {
            // Common options are loaded at construction so they can be bound before the first
            // Refresh. ReloadItems later replaces them with a fresh instance.
            CommonItems = GetConfig(typeof(MultipleReport));
        }

         public ReportTypeSelectorViewModel ReportTypeSelectorViewModel { get; private set; }

         public IEnumerable<IConfigOption> Items
         {
             get { return _items; }
             set
             {
                 // Assigning the same sequence again is a no-op, which avoids subscribing twice to
                 // the same items.
                 if (_items == value) return;

                 if (_items != null)
                 {
                     // Each item must be a DefaultConfigOption, otherwise the cast throws.
                     // Handlers move from the old items to the new ones so only the current items
                     // can dirty the page.
                     foreach (var item in _items)
                     {
                         var cfg = (DefaultConfigOption)item;
                         cfg.PropertyChanged -= OnItemsChanged;
                     }
                 }

                 _items = value;

                 if (_items != null)
                 {
                     foreach (var item in _items)
                     {
                         var cfg = (DefaultConfigOption)item;
                         cfg.PropertyChanged += OnItemsChanged;
                     }
                 }

                 OnPropertyChanged(ITEMS);
             }
         }

         public IEnumerable<IConfigOption> CommonItems
         {
             get { return _commonItems; }
             set
             {
                 if (_commonItems != null)
                 {
                     foreach (var item in _commonItems)
                     {
                         var cfg = (DefaultConfigOption)item;
                         cfg.PropertyChanged -= OnItemsChanged;
                     }
                 }

                 // value must be non-null, since it is enumerated before being stored.
                 foreach (var item in value)
                 {
                     var cfg = (DefaultConfigOption)item;
                     cfg.PropertyChanged += OnItemsChanged;
                 }
                 
                 _commonItems = value;

                 OnPropertyChanged(COMMONITEMS);
             }
         }


        private void OnItemsChanged(object sender, PropertyChangedEventArgs e)
        {       
            if (!_reportChanged)
            {
                IsDirty = true;
            }
        }
     
        public override void OnInit()
        {
            ViewName = Common.Resources.ResourceService.GetString("ClientConfigurationConfigurationWindowReportDefaults");
            ViewIcon = "Images/ReportDefaultsPage.png";
        }

        private void SelectedReportChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedReport changes reload Items; changes to other selector properties are
            // ignored.
            if (e.PropertyName == "SelectedReport")
            {
                _reportChanged = true;
                // GetConfig returns the cached config for a type already visited, so switching
                // back to a report shows its pending edits.
                Items = GetConfig(ReportTypeSelectorViewModel.SelectedReport.GetType()).Cast<IConfigOption>();
                _reportChanged = false;
            }
        }

         private ReportDefaultConfig GetConfig(System.Type reportType)
         {
             if (!_configs.ContainsKey(reportType))
             {
                 _configs[reportType] = new ReportDefaultConfig(reportType);
             }

             return _configs[reportType];
         }

         private void ReloadItems()
         {
             // Clearing the cache discards unsaved edits for every report type. Configs are then
             // rebuilt on demand.
             _configs.Clear();

             // With no report selected, Items becomes null and the subscriptions on its old items
             // are dropped.
             Items = ReportTypeSelectorViewModel.SelectedReport == null ? null : GetConfig(ReportTypeSelectorViewModel.SelectedReport.GetType()).Cast<IConfigOption>();

             CommonItems = GetConfig(typeof (MultipleReport));
         }

        public override bool SavePage()
        {
             // Every cached config is updated in one pass and saved in a second pass. This
             // includes types that were visited but not edited, and the MultipleReport config.
             foreach (var cfg in _configs)
             {
                 cfg.Value.Update();
             }

             foreach (var item in _configs)
             {
                 if (item.Value != null)
                 {
                     item.Value.Save();
                 }
             }

             return true;
        }

         public override void Refresh()
         {
             ReportInfoAttribute selected = null;

             // On later calls the existing selector is kept and its Selected value remembered. On
             // the first call the selector is created and subscribed once.
             if (ReportTypeSelectorViewModel != null)
             {
                 selected = ReportTypeSelectorViewModel.Selected;
             }
             else
             {
                 ReportTypeSelectorViewModel = new ReportTypeSelectorViewModel();
                 ReportTypeSelectorViewModel.PropertyChanged += SelectedReportChanged;
             }

             if (selected != null)
             {
                 // The previous Selected value is written back before ReloadItems reads
                 // SelectedReport.
                 ReportTypeSelectorViewModel.Selected = selected;
             }

             ReloadItems();
         }
    }
}
