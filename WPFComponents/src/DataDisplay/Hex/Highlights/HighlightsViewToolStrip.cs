/*
 * Tool strip for the highlights view, matching the results tool strip but with its grip hidden.
 */
using WPFComponents.DataDisplay.Hex.ResultsOutput;
using System.Windows.Forms;

namespace WPFComponents.DataDisplay.Hex.Highlights
{
    class HighlightsViewToolStrip : ResultsOutputToolStrip
    {
        public HighlightsViewToolStrip()
        {
            GripStyle = ToolStripGripStyle.Hidden;
        }
    }
}
