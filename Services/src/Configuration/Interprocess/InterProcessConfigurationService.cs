using System;
using System.Threading;

namespace Services.Configuration.Interprocess
{
    /// <summary>
    /// Signals config changes across processes through a named manual-reset event shared by every
    /// process that opens the same name.
    /// </summary>
    public static class InterProcessConfigurationService
    {
        private static readonly EventWaitHandle _configChangeEvent = new EventWaitHandle(false,EventResetMode.ManualReset, "ConfigChangeEvent");
        private const int RESET_WAIT_TIME = 100;

        private static Thread _worker;

        public static event Action ConfigurationUpdatedExternally;
        private static bool _ignoreUpdates;

        public static void Initialize()
        {
            //use runnign thread which waits for signal from other process on config changes
            _worker = new Thread(WaitForConfigChanges);
            _worker.IsBackground = true;
            _worker.Name = "InterProcessConfigurationService.Worker";
            _worker.Start();
            // Clears a signal left set if a process died before resetting it.
            _configChangeEvent.Reset();//need to reset in case BPM crashed when config was set (before reset)
        }


        private static void WaitForConfigChanges()
        {
            while (true)
            {
                // Manual reset keeps the event set for RESET_WAIT_TIME, so the sleep below limits
                // repeated firings in that window.
                if (_configChangeEvent.WaitOne())
                {
                    if (!_ignoreUpdates)
                    {
                        if (ConfigurationUpdatedExternally != null)
                        {
                            ConfigurationUpdatedExternally();
                        }
                    }
                }
                Thread.Sleep(RESET_WAIT_TIME);
            }
        }

        public static void PassConfigChangesToProcesses()//called when a change has just been made (by this specific process
        {
            // Suppresses this process's own signal while the event stays set.
            _ignoreUpdates = true;//if this process has triggered the change the "ignoreUpdates" will be enabled for RESET_WAIT_TIME.
            _configChangeEvent.Set();
            var action = new Action(ResetEvent);
            // Resets on a pool thread after the delay so Save does not block.
            action.BeginInvoke(null,null);
        }

        private static void ResetEvent()
        {
            Thread.Sleep(RESET_WAIT_TIME); 
            _configChangeEvent.Reset();
            _ignoreUpdates = false;
        }
    }
}
