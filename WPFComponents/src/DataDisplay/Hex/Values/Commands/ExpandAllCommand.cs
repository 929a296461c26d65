using WPFComponents.Core;

namespace WPFComponents.DataDisplay.Hex.Values.Commands
{
  /// <summary>
  /// Runs ExpandAll on the values view controller it was given.
  /// </summary>
  internal class ExpandAllCommand : ICommand
  {
    private readonly ValuesViewController _controller;

    public ExpandAllCommand(ValuesViewController controller)
    {
      _controller = controller;
    }

    public void Run()
    {
      _controller.ExpandAll();
    }
  }
}
