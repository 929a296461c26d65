using System.Diagnostics;
using System.Windows;
using Services.Application;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Configuration.Commands
{
    /// <summary>
    /// Restarts the program, e.g. for settings that take effect on start: the program is closed
    /// the usual way and started again once it has exited. If closing is cancelled (the user keeps
    /// the program open), it is not started again.
    /// </summary>
    public class RestartCommand : Core.ICommand
    {
        public void Run()
        {
            var executable = ApplicationService.EntryAssembly.Location;
            ExitEventHandler startAgain = (sender, e) => Process.Start(executable);
            Application.Current.Exit += startAgain;
            new ExitCommand().Run();

            var mainWindow = Application.Current.MainWindow;
            if (mainWindow != null && mainWindow.IsVisible)
            {
                Application.Current.Exit -= startAgain;
            }
        }
    }
}
