/*
 * Edits the list of post-chain plugins as a configuration page and writes it back to the
 * PostChainPluginsConfiguration section. Refresh builds PostChainPluginViewModel entries from the
 * repository plugins whose names appear among the section's V2 configlets. The commands add
 * user-defined plugins through an AddPluginsNotice round trip, or remove the selected ones.
 * Collection and item change handlers mark the page dirty, except for selection changes. Filter
 * narrows the default collection view by plugin name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;
using Common.Resources;
using Services.Configuration;
using WPFComponents.ConfigurationViews;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
	public class PostChainPluginsConfigurationViewModel : ConfigurationViewModel, IPostChainPluginsConfigurationViewModel
	{
		#region Fields

		private readonly ObservableCollection<PostChainPluginViewModel> _plugins = new ObservableCollection<PostChainPluginViewModel>();
		private string _filter;

		private ActionCommand _addPluginsCommand;
		private ActionCommand _removePluginsCommand;

		#endregion // Fields

		#region Events

		public event EventHandler<NotificationEventArgs<IEnumerable<PluginDefinition>, IEnumerable<PluginDefinition>>> AddPluginsNotice;

		#endregion // Events

		#region Properties

		public string Filter
		{
			get { return _filter; }
			set
			{
				_filter = value;
				// Refreshing the default view re-runs FilterPlugin, which Refresh installs as the
				// view's filter.
				ICollectionView defaultView = CollectionViewSource.GetDefaultView(_plugins);
				defaultView.Refresh();
			}
		}

		public ObservableCollection<PostChainPluginViewModel> Plugins
		{
			get { return _plugins; }
		}

		#endregion // Properties

		#region Commands

		/// <summary>
		/// Gets the command that requests new plugins to add.
		/// </summary>
		public System.Windows.Input.ICommand AddPluginsCommand
		{
			// Created lazily and cached, so bindings always get the same command instance.
			get { return _addPluginsCommand ?? (_addPluginsCommand = new ActionCommand(AddPlugins)); }
		}

		/// <summary>
		/// Gets the command that removes the selected plugins.
		/// </summary>
		public System.Windows.Input.ICommand RemovePluginsCommand
		{
			get
			{
				return _removePluginsCommand ??
				       (_removePluginsCommand = new ActionCommand(RemovePlugins, CanRemovePlugins));
			}
		}

		#endregion // Commands

		#region Methods

		public override void OnInit()
		{
			ViewName = ResourceService.GetString("ClientConfigurationConfigurationWindowPostChainPlugins");
			ViewIcon = "Images/PostChainPluginsPage.png";
			_plugins.CollectionChanged += ContentCollectionChanged;
		}

		private bool FilterPlugin(object obj)
		{
			var p = obj as PostChainPluginViewModel;
			if (p == null)
			{
				throw new NotSupportedException();
			}
			// Case-insensitive substring match, for example filter "Log" keeps "SmsLogger"; a null
			// or empty filter keeps every plugin.
			return string.IsNullOrEmpty(Filter) || p.Plugin.Name.ToLower().Contains(Filter.ToLower());
		}

		public void ContentCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Removed items are unhooked and added items hooked so that property edits reach
			// PluginPropertyChanged; every collection action marks the page dirty.
			if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (INotifyPropertyChanged inpcitem in e.OldItems)
				{
					inpcitem.PropertyChanged -= PluginPropertyChanged;
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (INotifyPropertyChanged inpcitem in e.NewItems)
				{
					inpcitem.PropertyChanged += PluginPropertyChanged;
				}
			}
			IsDirty = true;
		}

		public void PluginPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Selecting rows for removal is not a setting change, so IsSelected is ignored.
			if (e.PropertyName != "IsSelected")
			{
				IsDirty = true;
			}
		}

		public override bool SavePage()
		{
			var config = ConfigurationService.GetSection<PostChainPluginsConfiguration>();
			var plugins = config.Plugins;
			// The whole stored list is replaced by V2 configlets in the collection's order,
			// ignoring any filter; IsEnabled is carried over per plugin.
			plugins.Clear();
			plugins.AddRange(_plugins.Select(p => new PostChainPluginConfigletV2
			{
				PlugName = p.Plugin.Name,
				IsEnabled = p.IsEnabled
			}));
			config.Save();
			return true;
		}

		public override void Refresh()
		{
			_plugins.Clear();

			ICollectionView defaultView = CollectionViewSource.GetDefaultView(_plugins);
			defaultView.Filter = FilterPlugin;

			var config = ConfigurationService.GetSection<PostChainPluginsConfiguration>();
			// Only V2 configlets contribute names; entries of other configlet types are not shown.
			var names = config.Plugins.Where(c => c is PostChainPluginConfigletV2).Select(p => ((PostChainPluginConfigletV2)p).PlugName);

			var manager = ServiceManager.Get<ChainRepositoryService>();
			// Keeps the repository's order and drops configured names the repository does not
			// know; for example, configured A, B and a repository with B, C show only B.
			var intersection = manager.GetPlugins().Where(c => names.Contains(c.Name));
			foreach (var currentPlugin in intersection)
			{
				// If a name is configured more than once, the first matching configlet supplies
				// IsEnabled.
				var pconfig = config.Plugins.Where(p => p is PostChainPluginConfigletV2 && currentPlugin.Name == ((PostChainPluginConfigletV2)p).PlugName).Cast<PostChainPluginConfigletV2>().First();

				var plugin = new PostChainPluginViewModel
				{
					Plugin = currentPlugin,
					IsEnabled = pconfig.IsEnabled
				};
				_plugins.Add(plugin);
			}
		}

		private void AddPlugins()
		{
			if (AddPluginsNotice != null)
			{
				var notice = new NotificationEventArgs<IEnumerable<PluginDefinition>, IEnumerable<PluginDefinition>>();
				var manager = ServiceManager.Get<ChainRepositoryService>();
				var allPlugins = manager.GetPlugins();
				// The query is deferred, so it runs when the subscriber enumerates Data. It offers
				// only user-defined plugins whose Id is not already listed.
				var plugins = allPlugins.Where(p => !Plugins.Any(pvm => pvm.Plugin.Id == p.Id) && p is UserDefinedPluginDefinition);
				notice.Data = plugins;
				// The subscriber reports its choice by calling the overload below.
				notice.Completed = AddPlugins;
				AddPluginsNotice(this, notice);
			}
		}

		private void AddPlugins(IEnumerable<PluginDefinition> plugins)
		{
			foreach (PluginDefinition plugin in plugins)
			{
				// New entries keep the view model's default IsEnabled value, and each addition
				// marks the page dirty through ContentCollectionChanged.
				_plugins.Add(new PostChainPluginViewModel
				{
					Plugin = plugin
				});
			}
		}

		private void RemovePlugins()
		{
			// Copied to a list first because removing from Plugins while enumerating it would
			// throw; built-in plugins are never removed even if selected.
			List<PostChainPluginViewModel> pluginViewModels = Plugins.Where(p => p.IsSelected && p.Plugin is UserDefinedPluginDefinition).ToList();
			foreach (PostChainPluginViewModel viewModel in pluginViewModels)
			{
				Plugins.Remove(viewModel);
			}
		}

		private bool CanRemovePlugins()
		{
			// Uses the same predicate as RemovePlugins, so the command is enabled only when a
			// selected user-defined plugin exists.
			bool canRemove = Plugins.Any(p => p.IsSelected && p.Plugin is UserDefinedPluginDefinition);
			return canRemove;
		}

		#endregion // Methods
	}
}
