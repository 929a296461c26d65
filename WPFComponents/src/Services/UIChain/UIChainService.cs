/*
 * Shows running chains as progress in the status bar. The static constructor subscribes to
 * chain-started and chain-advanced events. The start handler creates a progress monitor and stores
 * it under the run's Guid, and the advance handler looks it up to rename the task and set work
 * done. Once progress reaches the call count, the advance handler finishes and removes the
 * monitor. Both handlers use the shared dictionary, so every access to it is under a lock.
 */
using System;
using System.Collections.Generic;
using Common.Resources;
using Logic.Services.Chain;
using Logic.Services.Events.ChainService;
using Microsoft.Practices.Prism.Events;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains.Domain;
using System.Threading;
using WPFComponents.Core;
using WPFComponents.Services.StatusBar;
using WPFComponents.Workspace;
using global::Services.UILocalization;

namespace WPFComponents.Services.UIChain
{
    public static class UIChainService
    {
        private static readonly IEventAggregator _eventAggregator;        
        /// <summary>
        /// Holds one entry per non-empty chain run, from its start event until progress reaches the
        /// call count.
        /// </summary>
        private static readonly Dictionary<Guid, IProgressMonitor> _progressMonitors = 
            new Dictionary<Guid, IProgressMonitor>();

        /// <summary>
        /// Runs before the first use of any static member, so the class fails with an exception
        /// when no event aggregator is registered.
        /// </summary>
        static UIChainService()
        {
            _eventAggregator = ServiceManager.Get<IEventAggregator>();
            if (_eventAggregator == null)
            {
                throw new Exception("IEventAggregator is missing");
            }

            _eventAggregator.GetEvent<ChainStartedEvent>().Subscribe(OnChainStarted);            
            _eventAggregator.GetEvent<ChainAdvancedEvent>().Subscribe(OnChainAdvanced);                        
        }
        
        /// <summary>
        /// The body is empty; calling it touches the class, which runs the static constructor and
        /// so subscribes both handlers.
        /// </summary>
        public static void Initialize()
        {}

        private static void OnChainStarted(ChainStartedEventArgs e)
        {
            // A chain with no elements gets no monitor, so the lookup in OnChainAdvanced ignores
            // its advance events.
            if (e.Chain.GetNumberOfElements() > 0)
            {
                // Sets the UI culture on the handling thread before the localized task name is
                // read.
                Thread.CurrentThread.CurrentUICulture = UILocalizationService.CurrentCultureInfo;
                WorkspaceManager.Working = true;
                IProgressMonitor progressMonitor = StatusBarService.CreateProgressMonitor();
                progressMonitor.BeginTask(ResourceService.GetString("PresentationServicesUIChainRunningChain",
                    e.Chain.Name), e.Chain.GetNumberOfElements(), false);
                lock(_progressMonitors) 
                {
                    // A second start event with a Guid already present makes Add throw
                    // ArgumentException.
                    _progressMonitors.Add(e.Guid, progressMonitor);
                }
            }
        }

        private static void OnChainAdvanced(ChainAdvancedEventArgs e)
        {
            IProgressMonitor progressMonitor;
            // The monitor is only fetched under the lock and is used after the lock is released.
            lock (_progressMonitors)
            {
                if (!_progressMonitors.TryGetValue(e.Guid, out progressMonitor))
                {
                    return;
                }
            }

            // Progress indexes the next call: with 3 calls, progress 0 to 2 renames the task and
            // sets work done, and progress 3 ends the run.
            if (e.Progress < e.Chain.Calls.Count)
            {
                var chainComponentDefinition = e.Chain.Calls[e.Progress] as ChainComponentOfTypeChainDefinition;
                string taskName;

                if (chainComponentDefinition != null)
                {
                    taskName = ResourceService.GetString("PresentationServicesUIChainRunningChain",
                        chainComponentDefinition.ChainDefinition.Name);
                }
                else
                {
                    taskName = ResourceService.GetString("PresentationServicesUIChainRunningPlugin",
                        (e.Chain.Calls[e.Progress] as ChainComponentOfTypePluginDefinition).PluginDefinition.Name);
                }

                progressMonitor.TaskName = taskName;
                progressMonitor.WorkDone = e.Progress;
                
            }
            else
            {
                progressMonitor.Done();
                WorkspaceManager.Working = false;
                lock (_progressMonitors)
                {
                    _progressMonitors.Remove(e.Guid);
                }
            }
        }
    }
}
