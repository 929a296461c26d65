/*
 * A tool strip for the thumbnail display whose only change from ToolStripBase is a hidden grip.
 */
using System.Windows.Forms;
using WPFComponents.CommandStrip;

namespace WPFComponents.DataDisplay.Thumbnails
{
    internal class ThumbnailDisplayToolStrip : ToolStripBase
    {
        public ThumbnailDisplayToolStrip()
        {
            GripStyle = ToolStripGripStyle.Hidden;
        }
    }
}
