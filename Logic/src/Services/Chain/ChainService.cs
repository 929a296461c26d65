/*
 * Builds chain definitions for a project and runs them, reporting through the Prism event
 * aggregator resolved once in the static constructor. GetChain picks the device's decoding method
 * by extraction type and UFD version and falls back to an empty chain when nothing fits;
 * GetChainWithPostChainPlugins then appends Garbage Cleaner and the enabled configured post-chain
 * plugins. RunChain raises a shared running-chain counter, registers the chain on the project's
 * repository, and gathers error-level traces into a shared list while it runs. Only the run that
 * brings the counter back to zero records its status on the project and publishes
 * ChainCompletedEvent. A failed run may start a post-chain-only run recursively from its catch
 * block.
 */
using Logic.Plugins;
using Microsoft.Practices.Prism.Events;
using Plugins;
using Services.Trace;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;
using Data;
using Data.Core;
using Logic.Chains;
using Logic.Services.Engine;
using Logic.Services.Events.ChainService;
using Logic.Services.Project;
using Plugins.Data;
using Services.Application;
using Services.Configuration;
using Services.IsolatedStorage;
using Services.Logger;
using Application = System.Windows.Application;
using ChainStatus = Logic.Chains.ChainStatus;
using PluginDefinition = Zalvetor.Physical.Chains.Domain.PluginDefinition;
using TraceLevel = Services.Trace.TraceLevel;
using Common.Resources;

namespace Logic.Services.Chain
{
	public static class ChainService
	{
		/// <summary>
		/// A project whose UfdVer differs from this string is treated as legacy by GetChain, so
		/// only Legacy decoding methods are considered for it.
		/// </summary>
		public const string CURRENT_UFD_VERSION = "1.2";
        static readonly IEventAggregator _eventAggregator;
		/// <summary>
		/// Shared by all runs and cleared when each run is set up, including a follow-up run
		/// started from the catch block, so it holds the errors of the latest run that reached that
		/// point.
		/// </summary>
		static readonly List<string> ChainErrors = new List<string>();
		/// <summary>
		/// Counts runs in progress, nested ones included; write it only through RunningChains so
		/// that ChainStatusChangedEvent is published.
		/// </summary>
		static int _runningChains;

		/// <summary>
		/// A throw here surfaces as a TypeInitializationException on the first use of ChainService,
		/// so every member depends on the aggregator being registered beforehand.
		/// </summary>
		static ChainService()
		{
            _eventAggregator = ServiceManager.Get<IEventAggregator>();
            if (_eventAggregator == null)
            {
                throw new Exception("IEventAggregator is missing");
            }
		}

		static int RunningChains
		{
			get
			{
				return _runningChains;
			}
			set
			{
				// Setting the same value is a no-op, so the status event fires only on a real
				// change of the count.
				if (_runningChains == value)
				{
					return;
				}
				_runningChains = value;
				OnStatusChanged();
			}
		}

		public static bool IsChainRunning
		{
			get
			{
				return RunningChains > 0;
			}
		}

		static void OnChainStarted(Guid chainId, ProjectState projectState, ChainDefinition chainDef)
		{
			_eventAggregator.GetEvent<ChainStartedEvent>().Publish(new ChainStartedEventArgs(chainId, projectState, chainDef));
		}

		public static void OnChainAdvanced(Guid chainId, ChainDefinition chainDef, int step)
		{
			_eventAggregator.GetEvent<ChainAdvancedEvent>().Publish(new ChainAdvancedEventArgs(chainId, chainDef, step));
		}

		static void OnChainCompleted()
		{
			_eventAggregator.GetEvent<ChainCompletedEvent>().Publish(EventArgs.Empty);
		}

		static void OnStatusChanged()
		{
			_eventAggregator.GetEvent<ChainStatusChangedEvent>().Publish(EventArgs.Empty);
		}

		/// <summary>
		/// Looks the device up by projectState.Device and writes its full name back into
		/// projectState as a side effect; on a miss it returns null and leaves DeviceFullName
		/// untouched.
		/// </summary>
		static DeviceDefinition GetDevice(ProjectState projectState)
		{
			var crdm = ServiceManager.Get<ChainRepositoryService>();
			var device = crdm.GetDeviceByName(projectState.Device);

			// Update the full device name 
			if (device != null)
			{
				projectState.DeviceFullName = device.GetDeviceFullName();
			}

			return device;
		}

		public static void AddPostChainPluginsToChain(ChainDefinition chainDefinition, bool getAll = false)
		{
			// Garbage Cleaner always goes in first, ahead of the configured plugins; RunChain's
			// catch block relies on this first call when it decides whether to run a follow-up
			// chain.
			chainDefinition.AddPluginToChain(new HardPluginDefinition(new GarbageCleanerPlugin()) { Name = "Garbage Cleaner" }, null);

			PostChainPluginsConfiguration postChainPluginsConfiguration =
				ConfigurationService.GetSection<PostChainPluginsConfiguration>();

            // Add only enabled plugins
		    var configuredPluginsNames = postChainPluginsConfiguration.Plugins.
                                            Where(p => p is PostChainPluginConfigletV2 && p.IsEnabled).
                                            Cast<PostChainPluginConfigletV2>().
                                            Select(p => p.PlugName);

            var crdm = ServiceManager.Get<ChainRepositoryService>();
		    foreach (string name in configuredPluginsNames)
            {
                // Configured names that are not in the repository are skipped silently, and the
                // first plugin with a matching name wins.
                PluginDefinition plugin = crdm.GetPlugins().FirstOrDefault(c => c.Name == name);
                if (plugin != null)
                {
                    // getAll bypasses the relevance check, so every configured plugin that was
                    // found is added.
                    if (AllowedPostChainPlugin(plugin) || getAll)
                    {
                        chainDefinition.AddPluginToChain(plugin, null);
                    }
                }
            }
		}

	    /// <summary>
	    /// Loads the plugin's assembly and scans every type for a DataPluginAttribute with the same
	    /// Name. It rejects the plugin in two cases: in reader mode when the attribute lacks
	    /// RunsInReader, or when the project is missing or its Device is "REPORT" and the plugin is
	    /// not a report post plugin. If no attribute matches, the plugin is allowed.
	    /// </summary>
	    private static bool AllowedPostChainPlugin(PluginDefinition plugin)
	    {
           // Check if the plugin is relevant for this project type (regular or report)
           Assembly assembly = ServiceManager.Get<EngineService>().LoadByName(((NativePluginDefinition)plugin).AssemblyName);
           var types = assembly.GetTypes();
           // Falls back to the first project that is not loaded when none is active; either lookup
           // may yield null, which rejects any plugin whose attribute matches.
           ProjectState project = ProjectService.ActiveProject ?? ProjectService.Projects.FirstOrDefault(p => !p.Loaded);

           foreach (var pluginType in types)
           {
               var attributes = pluginType.GetCustomAttributes(typeof(DataPluginAttribute), true);
               foreach (var attr in attributes)
               {
                   var pluginAttr = attr as DataPluginAttribute;
                   if (pluginAttr != null && pluginAttr.Name == plugin.Name)
                   {
                       if (ServiceManager.Get<ApplicationService>().IsUFEDReader && !pluginAttr.RunsInReader)
                       {
                           return false;
                       }
                       // && binds tighter than ||, so a null project rejects the plugin and a
                       // non-report project never does here.
                       if (project == null || project.Device == "REPORT" && !pluginAttr.IsReportPostPlugin)
                       {
                           return false;
                       }
                   }
               }
           }
	            
	        return true;
	    }

	    public static ChainDefinition GetChainWithPostChainPlugins(ProjectState projectState, bool getAllPostChainPlugins = false)
		{
			//get chain
			ChainDefinition chainDefinition = GetChain(projectState);
			AddPostChainPluginsToChain(chainDefinition, getAllPostChainPlugins);
			return chainDefinition;
		}

		/// <summary>
		/// Gets the Decoding Method from device for the specified UFD version and extraction type
		/// </summary>
		public static DecodingMethodDefinition GetDecodingMethod(DeviceDefinition device, bool isLegacy, 
			ExtractionTypeEnum extractionType, string extractionMethod)
		{
			ExtractionTypeEnum currentExtractionType;
			string currentExtractionMethod;
			DeviceDecodingMethodConnector[] deviceMethods;
			// If reading DecodingMethods throws, the device is locked through the repository and
			// read once more; a second failure propagates to the caller.
			try
			{
				deviceMethods = device.DecodingMethods.ToArray();
			}
			catch (Exception)
			{
				// Refresh data from repository
				var crdm = ServiceManager.Get<ChainRepositoryService>();
				crdm.Lock(device);
				deviceMethods = device.DecodingMethods.ToArray();
			}
			// If project is not a legacy project then try to return the decoding method with the given extraction type and method
			if (!isLegacy)
			{
				// First try to return the decoding method with the given extraction type and specific method
				currentExtractionType = extractionType; 
				currentExtractionMethod = extractionMethod;
				// Tries three matches in turn. Example: a non-legacy project with type X and
				// method "M" tries (X, "M"), then (X, no method), then (Legacy, no method). A
				// legacy project tries only the last; null means nothing matched.
				DecodingMethodDefinition matchMaximumMethod = ChooseDecodingMethod(deviceMethods, currentExtractionType, currentExtractionMethod);
				if (matchMaximumMethod != null)
				{
					return matchMaximumMethod;
				}
				// If a decoding method with the given extraction type and method is not found then return the decoding method with the given extraction type with no method
				currentExtractionType = extractionType;
				currentExtractionMethod = null;
				matchMaximumMethod = ChooseDecodingMethod(deviceMethods, currentExtractionType, currentExtractionMethod);
				if (matchMaximumMethod != null)
				{
					return matchMaximumMethod;
				}
			}
			// Since this is a legacy project or a decoding method for the given extraction type wans't found try to return the default decoding method
			currentExtractionType = ExtractionTypeEnum.Legacy;
			currentExtractionMethod = null;
			return ChooseDecodingMethod(deviceMethods, currentExtractionType, currentExtractionMethod);
		}

		private static DecodingMethodDefinition ChooseDecodingMethod(DeviceDecodingMethodConnector[] deviceMethods, 
			ExtractionTypeEnum extractionType, string extractionMethod)
		{
			// With a null method only connectors whose ExtractionMethod is null match; otherwise
			// the Description must equal the string exactly. The first match in connector order is
			// used.
			DeviceDecodingMethodConnector deviceMatchMaximumMethod = extractionMethod == null ?
				deviceMethods.FirstOrDefault(c => c.DecodingMethodDefinition.ExtractionType == extractionType && 
					c.DecodingMethodDefinition.ExtractionMethod == null):
				deviceMethods.FirstOrDefault(c => c.DecodingMethodDefinition.ExtractionType == extractionType && 
					c.DecodingMethodDefinition.ExtractionMethod != null &&
					c.DecodingMethodDefinition.ExtractionMethod.Description == extractionMethod);
			if (deviceMatchMaximumMethod == null)
			{
				return null;
			}
			return deviceMatchMaximumMethod.DecodingMethodDefinition;
		}

		public static ChainDefinition GetChain(ProjectState projectState)
		{
			// These two extraction types skip the device lookup entirely, so DeviceFullName is not
			// refreshed for them.
			if(projectState.ExtractionType == ExtractionTypeEnum.Anaylzer ||
                projectState.ExtractionType == ExtractionTypeEnum.Galileo)
			{
				return new ZalvetorChainDefinition();
			}

			var device = GetDevice(projectState);

			if (device == null)
			{
				TraceService.Trace(TraceLevel.Warning, "Chain not found for device {0}, Creating an empty chain", projectState.Device);
				return new ZalvetorChainDefinition();
			}

			// Find the decoding method using device methods with the right version
			var method = GetDecodingMethod(device, isLegacy: projectState.UfdVer != CURRENT_UFD_VERSION,
				extractionType: projectState.ExtractionType, extractionMethod: projectState.ExtractionMethod);

			// If no method found, or the method has no chain file, create a new empty chain
			if (method == null || method.SelectedChain == null)
			{
				TraceService.Trace(TraceLevel.Warning, "Chain not found for device {0}, Creating an empty chain", projectState.Device);
				return new ZalvetorChainDefinition();
			}

			return method.SelectedChain.CopyEntity();
		}

        public static void RunChain(ProjectChainsRepository projectChainsRepository, ChainDefinition chainDefinition)
        {
            bool chainCanceled;
            // Same as the overload below, with the cancellation flag discarded.
            RunChain(projectChainsRepository, chainDefinition, out chainCanceled);
        }

		/// <summary>
		/// Runs <paramref name="chainDefinition"/> and adds the chain to <see cref="ProjectState"/>.ExecutedChains
		/// </summary>
		public static void RunChain(ProjectChainsRepository projectChainsRepository, ChainDefinition chainDefinition, out bool chainCanceled)
		{
			// The counter goes up before the try block, and runningChainStep makes sure it comes
			// down exactly once. On success it drops here and the step becomes 0; on an exception
			// the step stays 1 and the finally block drops it. Example: count 0 becomes 1, and
			// either path returns it to 0.
			RunningChains++;

			int runningChainStep = 1;

			var status = new ChainStatus
			{
				ChainDef = chainDefinition,
				StartTime = DateTime.Now,
				IsSuccessful = true
			};
			var duration = new Stopwatch();
			// The chain runs on CopyEntity() of the definition, while the events and the status
			// carry the definition that was passed in.
			Chain chain = new Chain(chainDefinition.CopyEntity());
			bool currentVersion;
			try
			{
				projectChainsRepository.Chains.Add(chain);
				OnChainStarted(chain.Guid, projectChainsRepository.Project, chainDefinition);
				// set up the environment
				var environment = new Data.Core.Environment();
				InitEnvironment(projectChainsRepository.Project, environment);
				// set up and run chain
				chain.Init(projectChainsRepository.Project.DataStore, new Parameters(), environment);
				chain.ChainAdvanced += OnChainAdvanced;
				ChainErrors.Clear();
				duration.Start();
				// Subscribed only after Init, so errors traced during setup are not collected, but
				// the error traces in the catch block are, because the handler is removed in
				// finally.
				TraceService.TraceEvent += TraceService_TraceEvent;
				chain.Run();
				RunningChains--;
				runningChainStep = 0; // we've already decremented the counter
			}
			catch (Exception exception)
			{
				TraceService.Trace(TraceLevel.Error, "Failed running chain, aborting chain");
				TraceService.Trace(TraceLevel.Error, $"{exception.GetType().Name}: {exception.Message}");
				ServiceLog.Error(exception);
				status.IsSuccessful = false;
				status.Exception = exception;

                if (exception is PathTooLongException)
                {
                    // Dispatcher.Invoke runs the message box on the UI thread and waits for it to
                    // close; in this case no follow-up chain runs.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                                MessageBox.Show(Application.Current.MainWindow,
                                                                ResourceService.GetString("UfdLoaderPathTooLong"),
                                                                ResourceService.GetString("GlobalError"),
                                                                MessageBoxButton.OK, MessageBoxImage.Error)));
                }
                else
                {
                    // Builds a chain of only post-chain plugins and runs it unless the run was
                    // canceled or the original chain already contains the first call's plugin. The
                    // nested run raises the counter from 1 to 2 and leaves it at 1, so it neither
                    // records a status nor completes; the outer finally brings it to 0 and records
                    // the outer status.
                    ZalvetorChainDefinition zalvetorChainDefinition = new ZalvetorChainDefinition();
                    AddPostChainPluginsToChain(zalvetorChainDefinition);
                    // If first plugin is VersionReport dont warn
                    bool runVersionChain = false;
                    if (zalvetorChainDefinition.Calls.Any())
                    {
                        PluginDefinition plugDef = (zalvetorChainDefinition.Calls.First() as ChainComponentOfTypePluginDefinition).PluginDefinition;
                        runVersionChain = !chainDefinition.Calls.Where(d => d is ChainComponentOfTypePluginDefinition).Cast<ChainComponentOfTypePluginDefinition>().Select(c => c.PluginDefinition).Contains(plugDef); // if original chain has it
                    }
                    if (!chain.IsCanceled && runVersionChain)
                    {
                        RunChain(projectChainsRepository, zalvetorChainDefinition);
                    }
                }
			}
			finally
			{
				TraceService.TraceEvent -= TraceService_TraceEvent;
				duration.Stop();
				status.Duration = duration.ElapsedMilliseconds;
				RunningChains -= runningChainStep;
				// only if the version chain was executed we should show the warning dialog
				if (chain.OutParameters != null && chain.OutParameters.TryGetValue("version_exception", out currentVersion))
				{
					status.Exception = new ReportVersionException();
				}
				// With nested or parallel runs, only the run that brings the count to zero adds
				// its status to ExecutedChains and publishes ChainCompletedEvent.
				if (RunningChains == 0)
				{
					projectChainsRepository.Project.ExecutedChains.Add(status);
					OnChainCompleted();
				}
				// Published on success, failure and cancellation alike, with progress equal to the
				// element count of the definition.
				OnChainAdvanced(chain.Guid, chainDefinition, chainDefinition.GetNumberOfElements());
				
                // Assigned in finally, so the out value is set on every normal return; the catch
                // block swallows exceptions, so callers see failures only through the recorded
                // status.
                chainCanceled = chain.IsCanceled;
			}
			// avoid memory leaks
			projectChainsRepository.Chains.Remove(chain);
		}

		/// <summary>
		/// Returns the live shared list rather than a copy, so its contents change when the next
		/// run clears or appends to it.
		/// </summary>
		public static List<string> GetLastErrors()
		{
			return ChainErrors;
		}

		private static void TraceService_TraceEvent(TraceLevel level, string message)
		{
			if (level == TraceLevel.Error) // collect only trace-level-error's
			{
				ChainErrors.Add(message);
			}
		}

		private static void InitEnvironment(ProjectState projectState, Data.Core.Environment environment)
		{
			// provide a random access to an isolated device directory
			environment.Add("IsolatedPath", IsolatedStorageService.CreateIsolatedPath(projectState.Device));
		}

	}
}
