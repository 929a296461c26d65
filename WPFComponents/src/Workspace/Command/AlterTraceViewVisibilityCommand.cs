using WPFComponents.Core;

namespace WPFComponents.Workspace.Command
{
    /// <summary>
    /// Command to Allter TraceView Visibility
    /// </summary>
    public class AlterTraceViewVisibilityCommand : ICommand
    {
        #region ICommand Members

        /// <summary>
        /// Runs AlterVisibility method in <see cref="TraceViewController"/>
        /// </summary>
        public void Run()
        {
            // Each run flips the trace view between shown and hidden.
            WorkspaceManager.DefaultWorkItem.TraceViewController.AlterVisibility();
        }

        #endregion
    }
}
