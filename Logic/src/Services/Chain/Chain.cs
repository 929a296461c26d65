/*
 * Runs a chain definition as one data plugin. Each distinct call, in PlaceInChain order, becomes
 * either a loaded plugin or a nested Chain. Each step is initialised with the shared data store
 * and environment, announced through ChainAdvanced, and then run. Init must be called before Run,
 * because every step receives what it stores. Cancellation travels both ways: Cancel signals this
 * chain and the step now running, and a step that cancels itself cancels this chain and hands back
 * its out parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Zalvetor.Physical.Chains.Domain;
using Data.Store;
using Data.Core;
using Logic.Services.Plugins;
using Plugins.Data;
using Environment = System.Environment;
using Services.Licensing;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using System.Linq;
using Services.Trace;
using System.IO;
using Services.Logger;
using TraceLevel = Services.Trace.TraceLevel;

namespace Logic.Services.Chain
{
    public class Chain : IDataPlugin
    {
        #region Event invoking

        public event Action<Guid, ChainDefinition, int> ChainAdvanced;

        /// <summary>
        /// Once set, it stops Run before the next step. Nothing in this class resets it, so a
        /// canceled Chain stays canceled.
        /// </summary>
        ManualResetEvent _cancel = new ManualResetEvent(false);

        #endregion

        /// <summary>
        /// Incremented after each ChainAdvanced is raised, so the first step is reported as 0, the
        /// second as 1.
        /// </summary>
        int _completedSteps;
        DataStore _ds;
        Parameters _inParams;
        Parameters _outParams;
        Data.Core.Environment _env;
        ChainDefinition _chainDefinition;
        IDataPlugin _currentRunnable;

        public Chain(ChainDefinition chainDefinition)
        {
            _chainDefinition = chainDefinition;
            // Nested chains built by GetRunnable take this Guid, so progress from every level
            // carries the same id.
            Guid = Guid.NewGuid();
        }

        public void Init(Data.Store.DataStore ds, Data.Core.Parameters param, Data.Core.Environment env)
        {
            _ds = ds;
            _inParams = param;
            _env = env;
        }

        public void Run()
        {
            var s = new Stopwatch();

            // Distinct drops repeated calls before ordering; a call with PlaceInChain 1 runs
            // before one with 2, whatever their order in Calls.
            foreach (var plugin in _chainDefinition.Calls.Distinct().OrderBy(c => c.PlaceInChain))
            {
                // check if canceled, done in order to support chains that are after the current call
                if (IsCanceled)
                {
                    return;
                }

                if (_cancel.WaitOne(1))
                {
                    TraceService.Trace(TraceLevel.Info, string.Format("Running plugin {0} Cancled)", plugin.GetComponentName()));
                    // chain was canceled
                    return;
                }

                _currentRunnable = GetRunnable(plugin, plugin.IsDebug);

                if (_currentRunnable == null)
                {
                    // A step that cannot be loaded aborts the whole chain, not just that step.
                    throw new Exception(string.Format("Can't find plugin {0}", plugin.GetComponentName()));
                }

                // Only plugin steps get parameters; a nested chain is initialised with an empty
                // set.
                var p = new Parameters();

                if (plugin is ChainComponentOfTypePluginDefinition)
                {
                    p = GenerateParameters((plugin as ChainComponentOfTypePluginDefinition).PluginDefinition.Parameters.Distinct(), (plugin as ChainComponentOfTypePluginDefinition).Parameters.Distinct());
                }

                _currentRunnable.Init(_ds, p, _env);

                if (plugin is ChainComponentOfTypeChainDefinition)
                {
                    TraceService.Trace(TraceLevel.Info, string.Format("Running chain {0} (debug={1})", plugin.GetComponentName(), plugin.IsDebug));
                }
                else
                {
                    TraceService.Trace(TraceLevel.Info, string.Format("Running plugin {0} (debug={1})", plugin.GetComponentName(), plugin.IsDebug));
                }

                OnChainAdvanced();

                // A nested chain's progress is forwarded to ChainService only while it runs and is
                // unhooked afterwards.
                if (_currentRunnable is Chain)
                {
                    (_currentRunnable as Chain).ChainAdvanced += ChainService.OnChainAdvanced;
                }

                s.Reset();
                s.Start();

                try
                {
                    _currentRunnable.Run();

                    GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);

                    if (_currentRunnable.IsCanceled)
                    {
                        // report out parameters
                        _outParams = (_currentRunnable as PluginBase)?.OutParameters;

                        // Its out parameters become this chain's, or null when the step is not a
                        // PluginBase.
                        Cancel();
                    }
                }
                catch (PluginFeatureNotAllowedException ex)
                {
                    // tell user he is not allowed to run.
                    var licenseService = ServiceManager.Get<ILicenseService>();
                    var licenseFeatures = licenseService.LicenseFeaturesNeededForFeature(ex.FeatureName);
                    var licenseFeaturesAsString = licenseFeatures == null ? string.Empty : string.Join(", ", licenseFeatures);

                    // A missing license is traced with the features it needs, and the chain moves
                    // on to the next step.
                    TraceService.Trace(TraceLevel.Error, "You need {0} license features in order to run {1} plugin", licenseFeaturesAsString, ex.FeatureName);
                }
                catch(PathTooLongException)
                {
                    // Only a too-long path stops the chain; the exception is rethrown to the
                    // caller.
                    throw;
                }
                catch (Exception e)
                {
                    // Any other failure is traced and logged, and the chain continues with the
                    // next step.
                    TraceService.Trace(TraceLevel.Error, e.Message);
                    ServiceLog.Error(e);
                }

                s.Stop();

                if (_currentRunnable is Chain)
                {
                    (_currentRunnable as Chain).ChainAdvanced -= ChainService.OnChainAdvanced;
                }

                TraceService.Trace(TraceLevel.Info, string.Format("Plugin {0} finished, runtime: {1:hh\\:mm\\:ss\\.ff}", plugin.GetComponentName(), s.Elapsed));
            }
        }

        /// <summary>
        /// Plugin defaults with an empty Value are skipped, then the chain's own parameters
        /// overwrite by name. For example, contract A=1 and B empty, plus chain A=2, gives only
        /// A=2.
        /// </summary>
        Parameters GenerateParameters(IEnumerable<ParameterDefinition> contract, IEnumerable<ParameterDefinition> parameters)
        {
            var p = new Parameters();

            foreach (var kvp in contract)
            {
                // invalid
                if (string.IsNullOrEmpty(kvp.Value))
                {
                    continue;
                }

                p[kvp.Name] = kvp.GetValue();
            }

            foreach (var kvp in parameters)
            {
                p[kvp.Name] = kvp.GetValue();
            }

            return p;
        }

        void OnChainAdvanced()
        {
            if (ChainAdvanced != null)
            {
                // Raised before the step runs, with the number of steps already started.
                ChainAdvanced(Guid, _chainDefinition, _completedSteps);
            }

            _completedSteps++;
        }

        private IDataPlugin GetRunnable(ChainComponentDefinition target, bool debug)
        {
            if (target is ChainComponentOfTypePluginDefinition)
            {
                return PluginsService.LoadPlugin((target as ChainComponentOfTypePluginDefinition).PluginDefinition, debug) as IDataPlugin;
            }
            else
            {
                // Any component that is not a plugin is taken as a chain definition.
                return (new Chain((target as ChainComponentOfTypeChainDefinition).ChainDefinition) { Guid = Guid });
            }
        }

        public Guid Guid { get; private set; }

        public void Cancel()
        {
            _cancel.Set();

            // The step now running is asked to cancel as well.
            if (_currentRunnable != null)
            {
                _currentRunnable.Cancel();
            }
        }

        public bool IsCanceled
        {
            get
            {
                // Waits at most one millisecond, so reading this blocks briefly when the chain is
                // not canceled.
                return _cancel.WaitOne(1);
            }
        }

        public Parameters OutParameters
        {
            get
            {
                // Null until a step reports that it canceled.
                return _outParams;
            }
        }
    }
}
