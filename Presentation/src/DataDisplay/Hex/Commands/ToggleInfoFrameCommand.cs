/*
 * Flips the info frame on or off for a hex view controller each time it runs.
 */
using Presentation.DataDisplay.Hex.HexView;
using Presentation.Core;

namespace Presentation.DataDisplay.Hex.Commands
{
    class ToggleInfoFrameCommand : ICommand
    {
        private readonly HexDataViewController _hexDataViewController;
        public ToggleInfoFrameCommand(HexDataViewController hexDataViewController)
        {
            this._hexDataViewController = hexDataViewController;
        }

        public void Run()
        {
            // Reads and writes the same property, so two runs restore the original state.
            this._hexDataViewController.EnableInfoFrame = !this._hexDataViewController.EnableInfoFrame;
        }
    }
}
