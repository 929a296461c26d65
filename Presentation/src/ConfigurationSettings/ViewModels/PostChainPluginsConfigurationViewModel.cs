using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;
using Common.Resources;
using Presentation.Properties;
using Services.Configuration;
using WPFComponents.ConfigurationViews;
using WPFComponents.Utils.MVVM;

namespace Presentation.ConfigurationSettings.ViewModels
{
    /// <summary>
    /// Modeling of the Configuration window Plugins page elements.
    /// </summary>
    public class PostChainPluginsConfigurationViewModel : ConfigurationViewModel, IPostChainPluginsConfigurationViewModel
    {
        #region Events

        /// <summary>
        /// Raised by the add command; the handler receives the plugins that can still be added and
        /// calls Completed with the ones the user picked.
        /// </summary>
        public event EventHandler<NotificationEventArgs<IEnumerable<PluginDefinition>, IEnumerable<PluginDefinition>>> AddPluginsNotice;
        
        #endregion

        #region Members

        private readonly ObservableCollection<PostChainPluginViewModel> _plugins = new ObservableCollection<PostChainPluginViewModel>();
        private string _filter;
        private ActionCommand _addPluginsCommand;
        private ActionCommand _removePluginsCommand;

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets the text to filter the plugins.
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                // The default view is shared with the bound list, so refreshing it re-runs
                // FilterPlugin against the new text right away.
                ICollectionView view = CollectionViewSource.GetDefaultView(_plugins);
                view.Refresh();
            }
        }

        /// <summary>
        /// Gets a collection of plugins.
        /// </summary>
        public ObservableCollection<PostChainPluginViewModel> Plugins
        {
            get { return _plugins; }
        }

        /// <summary>
        /// Gets a command when a plugin is added.
        /// </summary>
        public ICommand AddPluginsCommand
        {
            // Created lazily once, so every binding sees the same command instance.
            get { return _addPluginsCommand ?? (_addPluginsCommand = new ActionCommand(AddPlugins)); }
        }

        /// <summary>
        /// Gets a command when a plugin is removed.
        /// </summary>
        public ICommand RemovePluginsCommand
        {
            // Remove is only enabled while at least one selected plugin is user-defined.
            get { return _removePluginsCommand ?? (_removePluginsCommand = new ActionCommand(RemovePlugins, CanRemovePlugins)); }
        }

        #endregion
        

        /// <summary>
        /// Initializing the name and icon of the window.
        /// </summary>
        public override void OnInit()
        {
            ViewName = ResourceService.GetString("ClientConfigurationConfigurationWindowPostChainPlugins");
            ViewIcon = "Images/PostChainPluginsPage.png";
            // Subscribed here rather than in Refresh so that Refresh can clear and refill the
            // collection without adding a second handler.
            _plugins.CollectionChanged += ContentCollectionChanged;
        }

        /// <summary>
        /// Referred Filter of the plugins by name.
        /// </summary>
        /// <param name="obj">Collection of all plugins.</param>
        /// <returns>True if the plugin is tempered with the filter, else-false.</returns>
        private bool FilterPlugin(object obj)
        {
            var plugin = obj as PostChainPluginViewModel;
            if (plugin == null)
            {
                // The view only ever holds PostChainPluginViewModel items; any other type means
                // the filter was attached to the wrong collection.
                throw new NotSupportedException();
            }

            // Match is a case-insensitive substring on the name, e.g. filter "zip" matches
            // "UnZip". An empty filter shows everything.
            return string.IsNullOrEmpty(Filter) || plugin.Plugin.Name.ToLower().Contains(Filter.ToLower());
        }

        /// <summary>
        /// Method attached to the CollectionChanged event
        /// Updates the dirty flag to be true if a plugin is removed/added
        /// </summary>
        /// <param name="sender">Represents the object that raised the event.</param>
        /// <param name="e">Contains event data for the CollectionChanged event.</param>
        public void ContentCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Reset from Clear carries no old items, so handlers on cleared view models stay
            // attached.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                //Unregister from all removed plugins PropertyChanged event
                foreach (INotifyPropertyChanged item in e.OldItems)
                {
                    item.PropertyChanged -= PluginPropertyChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                //Register to new added plugins PropertyChanged event
                foreach (INotifyPropertyChanged item in e.NewItems)
                {
                    item.PropertyChanged += PluginPropertyChanged;
                }
            }
            // Any change, including the clear and refill done by Refresh, marks the page dirty.
            IsDirty = true;
        }

        /// <summary>
        /// Method handles PropertyChanged events by updating the dirty flag.
        /// </summary>
        /// <param name="sender">Represents the object that raised the event.</param>
        /// <param name="e">Contains event data for the PropertyChanged event.</param>
        public void PluginPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Selection is only list UI state and is not saved, so it must not mark the page
            // dirty.
            if (e.PropertyName != "IsSelected")
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// Method update the configuration selected/unselcted plugins.
        /// </summary>
        /// <returns>True if updating configuration finished successfully, else-false.</returns>
        public override bool SavePage()
        {
            var plugins = ConfigurationService.GetSection<PostChainPluginsConfiguration>();
            var pluginsCfg = plugins.Plugins;
            // The section is rebuilt from the on-screen list, so it keeps the same order and
            // plugins removed here drop out of the configuration.
            pluginsCfg.Clear();
            pluginsCfg.AddRange(_plugins.Select(p => 
                new PostChainPluginConfigletV2 { PlugName = p.Plugin.Name, IsEnabled = p.IsEnabled }));
            // Always reports success; a failure in Save surfaces as an exception, not as false.
            plugins.Save();
            return true;
        }

        /// <summary>
        /// Method refresh the configuration plugins page.
        /// </summary>
        public override void Refresh()
        {
            _plugins.Clear();

            ICollectionView plugins = CollectionViewSource.GetDefaultView(_plugins);
            // Set on every refresh; assigning the same predicate again is harmless.
            plugins.Filter = FilterPlugin;

            var configurationPlugins = ConfigurationService.GetSection<PostChainPluginsConfiguration>();
            // Filter out obsolete configuration items (no matching entry in PluginsRepository)
            var usedPluginNames = configurationPlugins.Plugins.Where(c => c is PostChainPluginConfigletV2).Select(p => ((PostChainPluginConfigletV2)p).PlugName);
            ChainRepositoryDataManager dataManager = ServiceManager.Get<ChainRepositoryDataManager>();
            // Configured names with no plugin in the repository are dropped, and repository
            // plugins never configured are not shown.
            var validCurrentPlugins = dataManager.GetPlugins().Where(c => usedPluginNames.Contains(c.Name));
            foreach (PluginDefinition currentPlugin in validCurrentPlugins)
            {
                // First() cannot fail because the plugin was selected by this same name. If a name
                // appears twice, the first entry's IsEnabled wins.
                PostChainPluginConfigletV2 pluginCfg = configurationPlugins.Plugins.Where(p => p is PostChainPluginConfigletV2 && currentPlugin.Name == ((PostChainPluginConfigletV2)p).PlugName).Cast<PostChainPluginConfigletV2>().First();
                var p = new PostChainPluginViewModel()
                            {
                                Plugin = currentPlugin,
                                IsEnabled = pluginCfg.IsEnabled
                            };
                _plugins.Add(p);
            }
        }

        #region Commands

        /// <summary>
        /// Send a notification for adding plugin.
        /// </summary>
        private void AddPlugins()
        {
            // With no subscriber the command does nothing.
            if (AddPluginsNotice != null)
            {
                var args = new NotificationEventArgs<IEnumerable<PluginDefinition>, IEnumerable<PluginDefinition>>();
                ChainRepositoryDataManager dataManager = ServiceManager.Get<ChainRepositoryDataManager>();
                IList<PluginDefinition> plugins = dataManager.GetPlugins();
                // Only user-defined plugins not already in the list by Id are offered. This is
                // evaluated lazily, so the check runs when the handler enumerates the result.
                IEnumerable<PluginDefinition> filteredPlugins = plugins.Where(p => !Plugins.Any(pvm => pvm.Plugin.Id == p.Id) && p is UserDefinedPluginDefinition);
                args.Data = filteredPlugins;
                args.Completed = AddPlugins;
                AddPluginsNotice(this, args);
            }
        }

        /// <summary>
        /// Method add the existing plugin to the plugins collection.
        /// </summary>
        /// <param name="plugins">Existing plugins.</param>
        private void AddPlugins(IEnumerable<PluginDefinition> plugins)
        {
            foreach (PluginDefinition plugin in plugins)
            {
                // New entries take the view model's default IsEnabled, because no configured value
                // exists for them yet.
                _plugins.Add(new PostChainPluginViewModel() { Plugin = plugin });
            }
        }

        /// <summary>
        /// Removes selected plugins.
        /// </summary>
        private void RemovePlugins()
        {
            // Copied to a list first because removing while enumerating the live collection would
            // throw.
            IList<PostChainPluginViewModel> plugins = Plugins.Where(p => p.IsSelected && p.Plugin is UserDefinedPluginDefinition).ToList();
            foreach (var plugin in plugins)
            {
                Plugins.Remove(plugin);
            }
        }

        /// <summary>
        /// Method disable/enable the ability to remove plugins.
        /// </summary>
        /// <returns>True if command can be executed, else-false.</returns>
        private bool CanRemovePlugins()
        {
            bool canExecute = Plugins.Any(p => p.IsSelected && p.Plugin is UserDefinedPluginDefinition);
            return canExecute;
        }

        #endregion
    }
}
