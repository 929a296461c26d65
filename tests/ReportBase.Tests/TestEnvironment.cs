using Services.Application;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;

// The configuration service keeps its sections in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReportBase.Tests
{
    /// <summary>
    /// One program installation per test run: its run folder and its user settings folder (where
    /// the settings store lives) are in a fresh temporary folder.
    /// </summary>
    internal static class TestEnvironment
    {
        private static readonly object _sync = new object();
        private static bool _ready;

        public static void Ensure()
        {
            lock (_sync)
            {
                if (_ready)
                    return;

                ProgramInstallation.Create();
                ServiceManager.Register(() => new ApplicationService(false));
                _ready = true;
            }
        }
    }
}
