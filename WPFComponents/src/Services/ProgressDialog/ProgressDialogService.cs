using System;
using WPFComponents.Core;
using WPFComponents.Workspace;

namespace WPFComponents.Services.ProgressDialog
{
    /// <summary>
    /// Progress shown in a dialog of its own, from any thread: the dialog is made on the
    /// workspace's thread and shows itself when its task begins, or showDelay milliseconds later.
    /// A monitor made with allowCancel false never offers cancelling, whatever BeginTask asks.
    /// </summary>
    public static class ProgressDialogService
    {
        public static IProgressMonitor CreateProgressMonitor(string caption)
        {
            return CreateProgressMonitor(caption, 0, true);
        }

        public static IProgressMonitor CreateProgressMonitor(string caption, bool allowCancel)
        {
            return CreateProgressMonitor(caption, 0, allowCancel);
        }

        public static IProgressMonitor CreateProgressMonitor(string caption, int showDelay, bool allowCancel)
        {
            var window = WorkspaceManager.SafeThreadFunction(() => new ProgressDialogWindow(caption, showDelay));
            return allowCancel ? (IProgressMonitor)window : new NoCancelProgressMonitor(window);
        }

        private class NoCancelProgressMonitor : IProgressMonitor
        {
            private readonly IProgressMonitor _inner;

            public NoCancelProgressMonitor(IProgressMonitor inner)
            {
                _inner = inner;
            }

            public event EventHandler Canceled
            {
                add { _inner.Canceled += value; }
                remove { _inner.Canceled -= value; }
            }

            public void BeginTask(string name, int totalWork, bool allowCancel)
            {
                _inner.BeginTask(name, totalWork, false);
            }

            public void Done()
            {
                _inner.Done();
            }

            public int WorkDone
            {
                get { return _inner.WorkDone; }
                set { _inner.WorkDone = value; }
            }

            public string TaskName
            {
                get { return _inner.TaskName; }
                set { _inner.TaskName = value; }
            }

            public int SubTaskWorkDone
            {
                get { return _inner.SubTaskWorkDone; }
                set { _inner.SubTaskWorkDone = value; }
            }

            public string SubTaskName
            {
                get { return _inner.SubTaskName; }
                set { _inner.SubTaskName = value; }
            }

            public bool ShowSubTask
            {
                get { return _inner.ShowSubTask; }
                set { _inner.ShowSubTask = value; }
            }
        }
    }
}
