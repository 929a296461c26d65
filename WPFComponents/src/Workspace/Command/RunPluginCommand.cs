/*
 * Runs one plugin as a single-plugin chain against the last loaded project. Without a preset
 * plugin, a selection dialog supplies one, and cancelling it aborts. The chain runs asynchronously
 * through a delegate's BeginInvoke, and the callback calls EndInvoke so failures from the run
 * appear as message boxes.
 */
using System;
using System.Linq;
using System.Text;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains.Domain;
using Common.Resources;
using Data;
using Logic.Services.Chain;
using Logic.Services.Plugins;
using Logic.Services.Project;
using Services.Trace;
using WPFComponents.Core;
using WPFComponents.Plugins.RunPlugin;

namespace WPFComponents.Workspace.Command
{
	class RunPluginCommand : ICommand
	{
		/// <summary>
		/// Null when built with the parameterless constructor; Run then asks the user to pick a
		/// plugin.
		/// </summary>
		PluginDefinition _plugin;

		public RunPluginCommand()
		{
		}

		public RunPluginCommand( PluginDefinition plugin )
		{
			_plugin = plugin;
		}

		#region ICommand Members

		public void Run()
		{
			if(_plugin == null)
			{
				using(RunPluginForm form = new RunPluginForm())
				{
					form.ShowDialog();
					if(form.Cancelled)
					{
						return;
					}

					this.RunPlugin( form.Plugin );
				}
			}
			else
			{
				RunPlugin();
			}
		}

		#endregion

		private void RunPlugin()
		{
			if( _plugin == null )
			{
				throw new ArgumentNullException( "_plugin" );
			}
			RunPlugin( _plugin );
		}

		private void RunPlugin( PluginDefinition plugin )
		{
			// Uses the last entry in ProjectService.Projects; with none loaded it only traces and
			// returns.
			ProjectState project = ProjectService.Projects.LastOrDefault();

			if (project == null)
			{
				TraceService.Trace(TraceLevel.Info, "No projects loaded!");
				return;
			}

            ProjectChainsRepository repository = new ProjectChainsRepository();
            repository.Project = project;

			ZalvetorChainDefinition singlePluginChain = new ZalvetorChainDefinition();
			singlePluginChain.AddPluginToChain(plugin);
			// Post-chain plugins are added after the chosen plugin in the same chain.
			Logic.Services.Chain.ChainService.AddPostChainPluginsToChain(singlePluginChain);

			Action<ProjectChainsRepository, ChainDefinition> asyncRunChain = ChainService.RunChain;
			// Run returns at once; RunChainCallback is invoked when RunChain completes.
			asyncRunChain.BeginInvoke(repository, singlePluginChain, RunChainCallback, null);
		}

		void RunChainCallback(IAsyncResult ar)
		{
			// The AsyncResult gives back the original delegate, which is needed to call EndInvoke
			// on the same instance.
			var result = (System.Runtime.Remoting.Messaging.AsyncResult)ar;
			var del = (Action<ProjectChainsRepository, ChainDefinition>)result.AsyncDelegate;
			try
			{
				// Unsupported-plugin errors are shown to the user with details; other exceptions
				// from EndInvoke are shown with their message.
				del.EndInvoke(ar);
			}
			catch (NotSupportedPluginsException ex)
			{
				StringBuilder notSupportedPluginList = new StringBuilder();
				string pluginName = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionPluginName");
				string pluginFeatureNeeded = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionFeatureNeeded");
				// One line per unsupported plugin, with its key and value shown after the
				// localized name and feature labels.
				foreach (var plugin in ex.UnsupportedPlugins)
				{
					notSupportedPluginList.Append(string.Format("{0}: {1}, {2}: {3}", pluginName, plugin.Key, pluginFeatureNeeded, plugin.Value));
					notSupportedPluginList.Append(System.Environment.NewLine);
				}
				var message = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionLackingPluginsErrorMessage");
				var details = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionDetails");
				var title = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionTitle");
				System.Windows.Forms.MessageBox.Show(WorkspaceManager.MainOwner, message + System.Environment.NewLine + System.Environment.NewLine + details + ": " + System.Environment.NewLine + notSupportedPluginList, title);
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(WorkspaceManager.MainOwner, ex.Message);
			}
		}

	}
}
