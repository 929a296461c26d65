/*
 * Command that flips the hex view controller's line-number display on each run, so two runs
 * restore the original setting.
 */
using Presentation.Core;
using Presentation.DataDisplay.Hex.HexView;

namespace Presentation.DataDisplay.Hex.Commands
{
  internal class ToggleLineNumbersCommand : ICommand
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
