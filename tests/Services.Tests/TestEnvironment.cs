using System;
using System.IO;
using Microsoft.Practices.Prism.Events;
using Services.Application;
using Services.Licensing;
using Services.UILocalization;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;

// The services under test keep their state in statics (the service registry, the cached sections,
// the translation tables), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Services.Tests
{
    /// <summary>
    /// One program installation per test run: its run folder and its user settings folder live in
    /// a fresh temporary folder, the run folder holds the shipped language list, and the registry
    /// holds the reader edition's licence service and a non-reader application service.
    /// </summary>
    internal static class TestEnvironment
    {
        private static readonly object _sync = new object();
        private static bool _ready;

        public static string Root { get; private set; }

        /// <summary>
        /// The folder of the test assembly, where the build copied the shipped data files.
        /// </summary>
        public static string OutputFolder
        {
            get { return Path.GetDirectoryName(typeof(TestEnvironment).Assembly.Location); }
        }

        public static void Ensure()
        {
            lock (_sync)
            {
                if (_ready)
                    return;

                Root = ProgramInstallation.Create();
                string runPath = Path.Combine(Root, "Program");
                Directory.CreateDirectory(Path.Combine(runPath, "Localization"));
                File.Copy(Path.Combine(OutputFolder, "Localization", "languages.xml"), Path.Combine(runPath, "Localization", "languages.xml"));

                ServiceManager.Register<ILicenseService>(() => ReaderLicenseService.Instance);
                ServiceManager.Register(() => new ApplicationService(false));
                ServiceManager.Register<IEventAggregator>(() => new EventAggregator());

                // The program reads its settings (the UI language) first thing at start, so the
                // settings store creates settings.s3db before the watch lists add their tables to it.
                UILocalizationService.Initialize();
                _ready = true;
            }
        }
    }
}
