/*
 * Tool strip for the hex values view with its grip hidden. It holds two buttons, with
 * resource-based captions and images, that run expand-all and collapse-all commands against the
 * values view controller.
 */
using Common.Resources;
using Presentation.CommandStrip;
using Presentation.DataDisplay.Hex.Values.Commands;
using Presentation.Properties;

namespace Presentation.DataDisplay.Hex.Values
{
  internal class ValuesViewToolStrip : ToolStripBase
  {
    public ValuesViewToolStrip()
    {
      GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
    }

    /// <summary>
    /// The buttons exist only after Init runs, and calling it again appends a second pair.
    /// </summary>
    public void Init(ValuesViewController controller)
    {
      var expandAll = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayValuesToolStripExpandAll"), Resources.ExpandAll, null, new ExpandAllCommand(controller));
      var collapseAll = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayValuesToolStripCollapseAll"), Resources.CollapseAll, null, new CollapseAllCommand(controller));

      Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            expandAll, collapseAll});
    }
  }
}
