using System.Windows.Forms;
using WPFComponents.DataDisplay.Hex.ResultsOutput;

namespace WPFComponents.DataDisplay.Hex.Search.String
{
    class StringSearchViewToolStrip : ResultsOutputToolStrip
    {
        /// <summary>
        /// Hides the toolstrip grip handle.
        /// </summary>
        public StringSearchViewToolStrip()
        {
            GripStyle = ToolStripGripStyle.Hidden;
        }
    }
}
