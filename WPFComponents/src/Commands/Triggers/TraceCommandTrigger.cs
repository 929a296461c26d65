/*
 * Checkable command that toggles the default work item's trace view pane, and reports itself
 * checked while that pane is visible.
 */
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers
{
    class TraceCommandTrigger : BaseCommandTrigger
    {
        public TraceCommandTrigger()
        {
            IsCheckable = true;
        }

        public override bool IsChecked
        {
            get { return WorkspaceManager.DefaultWorkItem.TraceViewPane.Visibility == System.Windows.Visibility.Visible; }
        }

        public override void Execute(object parameter)
        {
            WorkspaceManager.DefaultWorkItem.TraceViewController.AlterVisibility();

            // Refreshing after the toggle lets bound controls re-read IsChecked from the pane's
            // new visibility.
            Refresh(null);
        }
    }
}
