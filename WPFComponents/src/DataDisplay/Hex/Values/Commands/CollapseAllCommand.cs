/*
 * Command that asks the values view controller to collapse all entries each time it runs.
 */
using WPFComponents.Core;

namespace WPFComponents.DataDisplay.Hex.Values.Commands
{
  internal class CollapseAllCommand : ICommand
  {
    private readonly ValuesViewController _controller;

    public CollapseAllCommand(ValuesViewController controller)
    {
      _controller = controller;
    }

    public void Run()
    {
      _controller.CollapseAll();
    }
  }
}
