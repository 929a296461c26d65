/*
 * Inverts the controller's ShowStringData setting on each Run, so running it twice restores the
 * original value; it keeps no state besides the controller.
 */
using WPFComponents.DataDisplay.Hex.HexView;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    class ToggleStringDataCommand : Core.ICommand
    {
        private readonly HexDataViewController _hexDataViewController;

        public ToggleStringDataCommand(HexDataViewController hexDataViewController)
        {
            _hexDataViewController = hexDataViewController;
        }

        public void Run()
        {
            _hexDataViewController.ShowStringData = !_hexDataViewController.ShowStringData;
        }
    }
}
