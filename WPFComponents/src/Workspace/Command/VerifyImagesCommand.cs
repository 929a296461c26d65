/*
 * Runs a check over the images in a project's data store, shows its progress in the status bar,
 * and then raises OnVerifyCompleted with whether the run finished without an exception. Run either
 * does the work on the calling thread or starts it as a worker task. In the task mode the command
 * subscribes to the application-closing and project-closed events, so that closing either one
 * stops the task. The project comes from the constructor or, when none was given, from the active
 * project at run time.
 */
using System;
using Logic.Core;
using Logic.Services.ImageVerify;
using Logic.Services.Project;
using WPFComponents.Services.StatusBar;
using WPFComponents.Core;
using Services.Trace;
using Services.Logger;
using Services.UILocalization;
using Common.Resources;
using Infrastructure.Events.Project;
using Data;

namespace WPFComponents.Workspace.Command
{
    public class VerifyImagesCommand : ICommand
    {
        private readonly bool _runAsync;
        private Task _task;
        public event Action<VerifyImagesCommand, bool> OnVerifyCompleted;

        private ProjectState _projectState;
        private IProgressMonitor _progressMonitor;

        public VerifyImagesCommand()
            : this(null)
        {
        }

        public VerifyImagesCommand(ProjectState projectState, bool runAsync)
        {
            _runAsync = runAsync;
            _projectState = projectState;

            // Only the task mode listens for closing, since a synchronous run has finished before
            // Run returns.
            if (runAsync)
            {
                WorkspaceManager.DefaultWorkitemUnloaded += ApplicationClosed;
                Logic.Services.Project.ProjectService.ProjectClosed += ProjectClosed;
            }
        }

        public VerifyImagesCommand(ProjectState projectState)
            : this(projectState, true)
        {
        }

        /// <summary>
        /// This is the template method to run the command.
        /// </summary>
        public virtual void Run()
        {
            if (!_runAsync)
            {
                RunInternal();
                return;
            }

            _task = new Task(RunInternal, OperationThread.Worker);
            _task.Start();
        }

        private void RunInternal()
        {
            UILocalizationService.Initialize();
            if (_projectState == null)
            {
                _projectState = ProjectService.ActiveProject;
            }

            // Returns without raising OnVerifyCompleted when no project is open, even if a project
            // was passed in.
            if (ProjectService.ActiveProject == null)
                return;
            
            var result = true;
            try
            {
                _progressMonitor = StatusBarService.CreateProgressMonitor();
                var imageVerifier = new ImageVerifier(_projectState.DataStore.Images);
                var progressTitle = ResourceService.GetString("PresentationWorkspaceCommandVerifyImagesCommandProgressBarTitle");

                // The total work is the verifier's DumpSize, and each ProgressChanged event sets
                // WorkDone to the reported current count rather than adding to it.
                _progressMonitor.BeginTask(progressTitle, imageVerifier.DumpSize, false);

                imageVerifier.ProgressChanged += (sender, args) => _progressMonitor.WorkDone = args.Current;
                imageVerifier.Verify();

                _progressMonitor.Done();
            }
            catch (Exception exception)
            {
                TraceService.Trace(TraceLevel.Error, string.Format("Failed operation. Reason: {0}", exception.Message));
                ServiceLog.Error(exception);
                result = false;
            }
            // Listeners get false when any step in the try block threw, and they run on whichever
            // thread ran RunInternal, which is the worker thread in task mode.
            if (OnVerifyCompleted != null)
            {
                OnVerifyCompleted(this, result);
            }
        }

        private void ApplicationClosed(object sender, System.EventArgs e)
        {
            WorkspaceManager.DefaultWorkitemUnloaded -= ApplicationClosed;
            Logic.Services.Project.ProjectService.ProjectClosed -= ProjectClosed;
            _task.Stop();
        }

        private void ProjectClosed(object sender, ProjectEventArgs e)
        {
            // Closing some other project leaves the task running; only closing the project this
            // command checks stops it.
            if (e.ProjectState == _projectState)
            {
                Logic.Services.Project.ProjectService.ProjectClosed -= ProjectClosed;
                _task.Stop();
                _progressMonitor.Done();
            }
        }
    }
}
