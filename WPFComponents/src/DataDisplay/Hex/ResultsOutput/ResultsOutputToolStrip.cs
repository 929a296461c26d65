/*
 * Tool strip type for results panels; it adds nothing to ToolStripBase.
 */
using WPFComponents.CommandStrip;

namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
    internal class ResultsOutputToolStrip : ToolStripBase
    {
    }
}
