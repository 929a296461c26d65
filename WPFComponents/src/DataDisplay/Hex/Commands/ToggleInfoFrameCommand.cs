/*
 * Inverts the controller's EnableInfoFrame setting on each Run, so running it twice restores the
 * original value; it keeps no state besides the controller.
 */
using WPFComponents.DataDisplay.Hex.HexView;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    class ToggleInfoFrameCommand : Core.ICommand
    {
        private readonly HexDataViewController _hexDataViewController;

        public ToggleInfoFrameCommand(HexDataViewController hexDataViewController)
        {
            _hexDataViewController = hexDataViewController;
        }

        public void Run()
        {
            _hexDataViewController.EnableInfoFrame = !_hexDataViewController.EnableInfoFrame;
        }
    }
}
