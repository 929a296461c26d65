/*
 * Shows the add/remove plugins form as a modal dialog and, after it closes, runs the plugin the
 * form picked through a RunPluginCommand; nothing runs when PluginToRun is null. The form is
 * disposed only after that plugin run returns.
 */
namespace WPFComponents.Workspace.Command
{
    using System.Windows.Forms;
    using Plugins.AddRemovePlugins;

    /// <summary>
    /// A command related to the AddRemovePluginsForm
    /// </summary>
    class AddRemovePluginsCommand : Core.ICommand
    {
        #region ICommand Members

        /// <summary>
        /// Runs AddRemovePlugins form
        /// </summary>
        public void Run()
        {
            using (var form = new AddRemovePluginsForm())
            {
                form.ShowDialog();
                if (form.PluginToRun != null)
                {
                    var pluginCommand = new RunPluginCommand(form.PluginToRun);
                    pluginCommand.Run();
                }
            }
        }
        #endregion
    }
}
