/*
 * Opens the go-to dialog with the current offset and length and moves the view to the chosen
 * offset. If a jump step was also entered, it is stored on the work item's JumpStep marked as set.
 */
using System.Globalization;
using System.Windows.Forms;
using WPFComponents.DataDisplay.Hex.Dialogs;
using WPFComponents.DataDisplay.Hex.HexView;
using Utils.Collections;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    internal class GoToCommand : Core.ICommand
    {
        #region Members

        readonly HexDataViewController _controller;
        #endregion

        #region Constructor

        public GoToCommand(HexDataViewController controller)
        {
            _controller = controller;
        }

        public void Run()
        {
            var dialog = new GoToWindow(_controller.Offset, _controller.Length);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                _controller.SetOffset(dialog.NewOffset);

                var workItem = (HexDataDisplayerWorkItem)_controller.ViewContent.WorkItem;

                long step;
                // Parsed as hex or decimal by the chosen input type; NumberStyles.None accepts no
                // sign, so "10" gives 10 in decimal mode and 16 in hex mode. Text that fails to
                // parse leaves JumpStep unchanged.
                if (long.TryParse(dialog.JumpOffset,
                                  dialog.SelectedInputType == GoToWindow.InputType.Hex ? NumberStyles.HexNumber : NumberStyles.None, null, out step))
                {
                    workItem.JumpStep = new Pair<long, bool>(step, true);
                }
            }
        }

        #endregion
    }
}
