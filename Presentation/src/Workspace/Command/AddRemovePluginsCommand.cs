/*
 * Shows the plugins dialog modally and, if a plugin was picked, runs it through RunPluginCommand
 * before the dialog is disposed.
 */
using Presentation.Core;
using Presentation.Plugins.AddRemovePlugins;

namespace Presentation.Workspace.Command
{
    class AddRemovePluginsCommand : ICommand
    {
        public void Run()
        {
            using (AddRemovePluginsForm form = new AddRemovePluginsForm())
            {
                form.ShowDialog();

                if (form.PluginToRun != null)
                {
                    var runPluginCommand = new RunPluginCommand(form.PluginToRun);
                    runPluginCommand.Run();
                }
            }
        }
    }
}
