/*
 * Verifies the images of a project's data store, either on the calling thread or as a background
 * task, and shows progress in a status bar progress monitor. When it finishes, OnVerifyCompleted
 * is raised with true, or with false if verification threw. In async mode the command also listens
 * for the default workitem unloading and for project close, and stops its task when either
 * happens.
 */
using System;
using Data;
using Common.Resources;
using Infrastructure.Events.Project;
using Logic.Core;
using Logic.Services.ImageVerify;
using Logic.Services.Project;
using Presentation.Core;
using Presentation.Services.StatusBar;
using Presentation.Services.UILocalization;
using Services.Logger;
using Services.Trace;

namespace Presentation.Workspace.Command
{
    internal class VerifyImagesCommand : ICommand
    {
        /// <summary>
        /// The bool is true when verification finished without an exception.
        /// </summary>
        public event Action<VerifyImagesCommand, bool> OnVerifyCompleted;

        private ProjectState _projectState;
        private readonly bool _runAsync;
        private IProgressMonitor _progressMonitor = null;
        private Logic.Core.Task _task;

        /// <summary>
        /// Chains through the one-argument constructor, so this runs asynchronously with no project
        /// state; RunInternal then uses the active project.
        /// </summary>
        public VerifyImagesCommand()
            : this(null)
        {
        }

        public VerifyImagesCommand(ProjectState projectState, bool runAsync)
        {
            _runAsync = runAsync;
            _projectState = projectState;
            // The close handlers are wired only in async mode, since only then is there a
            // background task to stop.
            if (runAsync)
            {
                WorkspaceManager.DefaultWorkitemUnloaded += ApplicationClosed;
                ProjectService.ProjectClosed += ProjectClosed;
            }
        }

        public VerifyImagesCommand(ProjectState projectState)
            : this(projectState, true)
        {
        }

        /// <summary>
        /// Initializes the command
        /// </summary>
        public virtual void Run()
        {
            if (!_runAsync)
            {
                RunInternal();
                return;
            }
            // The task is kept in a field so the close handlers can stop it later.
            _task = new Task(RunInternal, OperationThread.Background);
            _task.Start();
        }

        /// <summary>
        /// The command it self.
        /// </summary>
        private void RunInternal()
        {
            UILocalizationService.Initialize();

            if (_projectState == null)
                _projectState = ProjectService.ActiveProject;


            // With no active project, the method returns before verifying and OnVerifyCompleted is
            // not raised.
            if (ProjectService.ActiveProject == null)
                return;



            var internalVerification = true;
            try
            {
                _progressMonitor = StatusBarService.CreateProgressMonitor();

                var verifier = new ImageVerifier(_projectState.DataStore.Images);
                string progressMonitorTitle = ResourceService.GetString("PresentationWorkspaceCommandVerifyImagesCommandProgressBarTitle");
                // The total work equals the verifier's DumpSize, and each ProgressChanged event
                // sets the current amount done.
                _progressMonitor.BeginTask(progressMonitorTitle, verifier.DumpSize, false);
                verifier.ProgressChanged += (sender, args) =>
                {
                    _progressMonitor.WorkDone = args.Current;
                };
                verifier.Verify();

                _progressMonitor.Done();
            }
            catch (Exception e)
            {
                // A failure is traced and logged rather than rethrown, and is reported only
                // through the false flag passed to the completion event.
                TraceService.Trace(TraceLevel.Error, String.Format("Failed operation. Reason: {0}", e.Message));
                ServiceLog.Error(e);
                internalVerification = false;
            }

            if (OnVerifyCompleted != null)
                OnVerifyCompleted(this, internalVerification);
        }

        private void ApplicationClosed(object sender, EventArgs e)
        {
            // Both handlers are detached so the command is not kept alive by the static events
            // after shutdown.
            WorkspaceManager.DefaultWorkitemUnloaded -= ApplicationClosed;
            ProjectService.ProjectClosed -= ProjectClosed;
            this._task.Stop();
        }

        private void ProjectClosed(object sender, ProjectEventArgs e)
        {
            // Only the close of the project this command verifies stops it; any other project
            // closing is ignored and the subscription stays in place.
            if (e.ProjectState == this._projectState)
            {
                ProjectService.ProjectClosed -= ProjectClosed;
                this._task.Stop();
                _progressMonitor.Done();
            }
        }
    }
}
