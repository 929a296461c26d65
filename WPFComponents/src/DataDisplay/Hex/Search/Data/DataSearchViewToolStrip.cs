/*
 * Results output tool strip for data searches, shown without a grip handle.
 */
using System.Windows.Forms;
using WPFComponents.DataDisplay.Hex.ResultsOutput;

namespace WPFComponents.DataDisplay.Hex.Search.Data
{
    internal class DataSearchViewToolStrip : ResultsOutputToolStrip
    {
        public DataSearchViewToolStrip()
        {
            GripStyle = ToolStripGripStyle.Hidden;
        }
    }
}
