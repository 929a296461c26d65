using System;
using System.IO;
using Services.Application;

/// <summary>
/// A program installation for one test run, in a fresh temporary folder named after the test
/// assembly: its run folder (Program) and the user's application data folder (AppData), where
/// the settings store lives. Linked into the test projects that need one.
/// </summary>
internal static class ProgramInstallation
{
    /// <summary>
    /// Makes the run folder and points the program at both folders; returns the temporary folder.
    /// </summary>
    public static string Create()
    {
        string root = Path.Combine(Path.GetTempPath(), typeof(ProgramInstallation).Assembly.GetName().Name + "." + Guid.NewGuid().ToString("N"));
        string runPath = Path.Combine(root, "Program");
        Directory.CreateDirectory(runPath);
        // Mono reads the user's application data folder from XDG_CONFIG_HOME.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "AppData"));
        ApplicationService.RunPath = runPath;
        return root;
    }
}
