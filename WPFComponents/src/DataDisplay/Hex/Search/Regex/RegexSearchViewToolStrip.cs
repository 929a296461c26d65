/*
 * A results output toolbar whose only change is hiding the Windows Forms grip handle.
 */
using System.Windows.Forms;
using WPFComponents.DataDisplay.Hex.ResultsOutput;

namespace WPFComponents.DataDisplay.Hex.Search.Regex
{
    class RegexSearchViewToolStrip : ResultsOutputToolStrip
    {
        public RegexSearchViewToolStrip()
        {
            GripStyle = ToolStripGripStyle.Hidden;
        }
    }
}
