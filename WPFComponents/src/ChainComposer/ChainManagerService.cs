using System;
using System.Linq;
using System.Threading;
using Data;
using Interfaces.Services;
using Logic.Services.Chain;
using Logic.Services.Project;
using Services.Logger;
using Services.Trace;
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.ChainComposer
{
    /// <summary>
    /// The chain manager: its window lists the catalog's chains, and the chosen one runs, with the
    /// post-chain plug-ins, on the last loaded project, as a single plug-in does. It counts as
    /// running from the window's opening until that chain has ended; meanwhile no second window
    /// opens.
    /// </summary>
    public class ChainManagerService : IChainManagerService
    {
        private int _running;

        public bool IsRunning
        {
            get { return Thread.VolatileRead(ref _running) != 0; }
        }

        public void ShowChainManagerWindow()
        {
            if (Interlocked.CompareExchange(ref _running, 1, 0) != 0)
            {
                return;
            }
            bool started = false;
            try
            {
                ChainDefinition chosen;
                using (var form = new ChainManagerForm())
                {
                    form.ShowDialog();
                    chosen = form.Chain;
                }
                if (chosen == null)
                {
                    return;
                }

                ProjectState project = ProjectService.Projects.LastOrDefault();
                if (project == null)
                {
                    TraceService.Trace(TraceLevel.Info, "No projects loaded!");
                    return;
                }

                // A copy, so adding the post-chain plug-ins leaves the catalog's chain unchanged.
                ChainDefinition chain = chosen.CopyEntity();
                ChainService.AddPostChainPluginsToChain(chain);
                var repository = new ProjectChainsRepository { Project = project };
                ThreadPool.QueueUserWorkItem(state => RunChain(repository, chain));
                started = true;
            }
            finally
            {
                if (!started)
                {
                    Thread.VolatileWrite(ref _running, 0);
                }
            }
        }

        private void RunChain(ProjectChainsRepository repository, ChainDefinition chain)
        {
            try
            {
                ChainService.RunChain(repository, chain);
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }
            finally
            {
                Thread.VolatileWrite(ref _running, 0);
            }
        }
    }
}
