/*
 * Shows the about box as a modal dialog each time the command runs.
 */
using Presentation.About;
using Presentation.Core;

namespace Presentation.Workspace.Command
{
    public class AboutCommand : ICommand
	{
		public void Run()
		{
            var dlg = new AboutBox();
            dlg.ShowDialog();
		}
	}
}
