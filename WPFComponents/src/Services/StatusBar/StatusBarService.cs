using System;
using WPFComponents.Core;
using WPFComponents.Workspace;

namespace WPFComponents.Services.StatusBar
{
    /// <summary>
    /// Writes to the workspace's status bar from any thread: its message, and the progress of a
    /// running task through a progress monitor. Without a workspace nothing is shown.
    /// </summary>
    public static class StatusBarService
    {
        public static void SetMessage(string message)
        {
            OnStatusBar(statusBar => statusBar.SetMessage(message));
        }

        /// <summary>
        /// A monitor shown in the status bar from BeginTask to Done. The status bar has no cancel
        /// button, so Canceled is never raised.
        /// </summary>
        public static IProgressMonitor CreateProgressMonitor()
        {
            return new StatusBarProgressMonitor();
        }

        internal static void OnStatusBar(Action<Controls.StatusBarView> action)
        {
            var workItem = WorkspaceManager.DefaultWorkItem;
            if (workItem == null || workItem.StatusStrip == null)
            {
                return;
            }
            WorkspaceManager.SafeThreadAsyncCall(() => action(workItem.StatusStrip));
        }

        private class StatusBarProgressMonitor : IProgressMonitor
        {
            private readonly object _sync = new object();
            private int _totalWork;
            private int _workDone;
            private string _taskName = string.Empty;

            public event EventHandler Canceled
            {
                add { }
                remove { }
            }

            public void BeginTask(string name, int totalWork, bool allowCancel)
            {
                lock (_sync)
                {
                    _taskName = name ?? string.Empty;
                    _totalWork = totalWork;
                    _workDone = 0;
                }
                Show();
            }

            public void Done()
            {
                OnStatusBar(statusBar => statusBar.HideProgress());
            }

            public int WorkDone
            {
                get { lock (_sync) { return _workDone; } }
                set
                {
                    lock (_sync)
                    {
                        _workDone = value;
                    }
                    Show();
                }
            }

            public string TaskName
            {
                get { lock (_sync) { return _taskName; } }
                set
                {
                    lock (_sync)
                    {
                        _taskName = value ?? string.Empty;
                    }
                    Show();
                }
            }

            public int SubTaskWorkDone { get; set; }

            public string SubTaskName { get; set; }

            public bool ShowSubTask { get; set; }

            private void Show()
            {
                string name;
                int done, total;
                lock (_sync)
                {
                    name = _taskName;
                    done = _workDone;
                    total = _totalWork;
                }
                OnStatusBar(statusBar => statusBar.DisplayProgress(name, done, total));
            }
        }
    }
}
