using System;
using System.Linq;
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;
using Common.Resources;

namespace Components.PluginList
{
	/// <summary>
	/// A list of the plug-ins of the chain catalog, one row each (name, version, author,
	/// description) with the plug-in as the row's Tag. Only the user's plug-ins are listed unless
	/// ShowBuiltins is set, and only those Filter accepts when it is set. RefreshItems reads the
	/// catalog again.
	/// </summary>
	public class DbPluginList : ListView
	{
		private bool _showBuiltins;
		private PluginDefinition[] _plugins = new PluginDefinition[0];

		public DbPluginList()
		{
			View = View.Details;
			FullRowSelect = true;
			Columns.Add(ResourceService.GetString("GlobalName"), 180);
			Columns.Add(ResourceService.GetString("GlobalVersion"), 70);
			Columns.Add(ResourceService.GetString("AddRemovePluginsPluginAuthor"), 100);
			Columns.Add(ResourceService.GetString("GlobalDescription"), 220);
		}

		/// <summary>
		/// Which plug-ins to list; null lists all.
		/// </summary>
		public Predicate<PluginDefinition> Filter { get; set; }

		public bool ShowBuiltins
		{
			get { return _showBuiltins; }
			set
			{
				if (_showBuiltins != value)
				{
					_showBuiltins = value;
					ShowPlugins();
				}
			}
		}

		/// <summary>
		/// The plug-ins the list chooses from; RefreshItems sets them from the catalog.
		/// </summary>
		public PluginDefinition[] Plugins
		{
			get { return _plugins; }
			set
			{
				_plugins = value ?? new PluginDefinition[0];
				ShowPlugins();
			}
		}

		public void RefreshItems()
		{
			var catalog = ServiceManager.Get<ChainRepositoryService>();
			Plugins = catalog == null ? new PluginDefinition[0] : catalog.GetPlugins().ToArray();
		}

		private void ShowPlugins()
		{
			BeginUpdate();
			try
			{
				Items.Clear();
				foreach (var plugin in _plugins.Where(p => (_showBuiltins || p is UserDefinedPluginDefinition) && (Filter == null || Filter(p))).OrderBy(p => p.Name))
				{
					var item = new ListViewItem(new[] { plugin.Name ?? string.Empty, plugin.Version ?? string.Empty, plugin.Author ?? string.Empty, plugin.Description ?? string.Empty }) { Tag = plugin };
					Items.Add(item);
				}
			}
			finally
			{
				EndUpdate();
			}
		}
	}
}
