using System;
using System.IO;
using Services.Application;
using Xunit;

namespace Logic.Tests
{
    /// <summary>
    /// The one installation of a run, set before any test: the program's output folder as the run
    /// folder and a fresh user data folder. The settings store sets its tables up once per process,
    /// in the folder that these two name at its first use, so neither may change later.
    /// </summary>
    public class ProgramFolder
    {
        public ProgramFolder()
        {
            // Mono reads the user's application data folder, where the settings file lives, from XDG_CONFIG_HOME.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "Logic.Tests." + Guid.NewGuid().ToString("N")));
            ApplicationService.RunPath = OpenFileTests.ProgramDir;
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFolder>
    {
    }
}
