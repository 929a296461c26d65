/*
 * Tool strip shown in the values view with expand-all and collapse-all buttons, each a
 * ToolStripCommand wrapping a command built with the values controller. The constructor only hides
 * the grip. The buttons are added in Init, which needs the controller and is called from the
 * view's Initialize.
 */
using System.Windows.Forms;
using WPFComponents.CommandStrip;
using Common.Resources;
using WPFComponents.DataDisplay.Hex.Values.Commands;

namespace WPFComponents.DataDisplay.Hex.Values
{
    internal class ValuesViewToolStrip : ToolStripBase
    {
        public ValuesViewToolStrip()
        {
            GripStyle = ToolStripGripStyle.Hidden;
        }

        /// <summary>
        /// Appends to Items, so each call adds another pair of buttons.
        /// </summary>
        public void Init(ValuesViewController controller)
        {
            var expandAll = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayValuesToolStripExpandAll"),
                                                          Properties.Resources.ExpandAll,
                                                          null,
                                                          new ExpandAllCommand(controller));
            var collapseAll = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayValuesToolStripCollapseAll"),
                                                          Properties.Resources.CollapseAll,
                                                          null,
                                                          new CollapseAllCommand(controller));
            Items.AddRange(new ToolStripItem[] { expandAll, collapseAll });
        }
    }
}
