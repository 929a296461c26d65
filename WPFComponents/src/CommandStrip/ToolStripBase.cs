using System.Windows.Forms;
using WPFComponents.Workspace;

namespace WPFComponents.CommandStrip
{
    /// <summary>
    /// this class represent a base type for all toolstip inside the framework. It supports multi-thread calls for some methods.
    /// </summary>
    public class ToolStripBase : ToolStrip
    {
        /// <summary>
        /// Updates the status of all items inside.
        /// </summary>
        public void UpdateAll()
        {
            // Marshal to the workspace UI thread, because each item's UpdateStatus touches control
            // state.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(UpdateAll);
                return;
            }

            // Items that do not implement IStatusUpdatable are left as they are.
            foreach (var item in Items)
            {
                var updateStatus = item as IStatusUpdatable;
                if (updateStatus != null)
                    updateStatus.UpdateStatus();
            }
        }
    }
}
