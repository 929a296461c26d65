/*
 * Refreshes every tool strip item that implements IStatusUpdatable by asking each one to update
 * its own status.
 */
using System;
using System.Windows.Forms;
using Presentation.Workspace;

namespace Presentation.CommandStrip
{
  public class ToolStripBase : ToolStrip
  {
    public void UpdateAll()
    {
      if (WorkspaceManager.InvokeRequired)
      {
        // Hands the call to the workspace manager and returns, so the item loop is skipped on a
        // thread that requires invoking.
        WorkspaceManager.SafeThreadCall(new Action(UpdateAll));
        return;
      }

      foreach (ToolStripItem item in Items)
      {
        var updatable = item as IStatusUpdatable;
        if (updatable != null)
          updatable.UpdateStatus();
      }
    }
  }
}
