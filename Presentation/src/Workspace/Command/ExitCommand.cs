/*
 * Closes the application's main window through the WPF Application singleton.
 */
using System.Windows;
using Presentation.Core;

namespace Presentation.Workspace.Command
{
    public class ExitCommand : ICommand
    {
        public void Run()
        {
            Application.Current.MainWindow.Close();
        }
    }
}
