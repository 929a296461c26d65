/*
 * Inverts the controller's ShowLineNumbers setting on each Run, so running it twice restores the
 * original value; it keeps no state besides the controller.
 */
using WPFComponents.DataDisplay.Hex.HexView;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    class ToggleLineNumbersCommand : Core.ICommand
    {
        private readonly HexDataViewController _hexDataViewController;

        public ToggleLineNumbersCommand(HexDataViewController hexDataViewController)
        {
            _hexDataViewController = hexDataViewController;
        }

        public void Run()
        {
            _hexDataViewController.ShowLineNumbers = !_hexDataViewController.ShowLineNumbers;
        }
    }
}
