// Stand-in for Telerik's DelayedTimerService, written for this project from the calls its parts make.
using System;
using System.Windows.Threading;

namespace Telerik.Windows.Documents.Utils
{
    /// <summary>
    /// Runs an action once, a set delay after the last request: each SetTimer restarts the wait
    /// and replaces the action, so a burst of requests runs only the last one. The action runs on
    /// the dispatcher of the thread that made the service.
    /// </summary>
    public class DelayedTimerService
    {
        private readonly DispatcherTimer _timer;
        private Action _action;

        public DelayedTimerService(int milliseconds)
        {
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
            _timer.Tick += OnTick;
        }

        public void SetTimer(Action action)
        {
            _timer.Stop();
            _action = action;
            _timer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            _timer.Stop();
            var action = _action;
            _action = null;
            if (action != null)
                action();
        }
    }
}
