/*
 * Results list for highlights that turns off the remove option, which the base ResultsList
 * constructor turns on.
 */
using System.Windows.Forms;
using Components.Search;
using WPFComponents.DataDisplay.Hex.ResultsOutput;

namespace WPFComponents.DataDisplay.Hex.Highlights
{
    internal class HighlightsList : ResultsList
    {
        public HighlightsList(CheckFilter filter) : base(filter)
        {
            ShowRemove = false;
        }
    }
}
