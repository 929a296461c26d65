/*
 * Runs the go-to dialog for a hex view and applies its results to the view controller and its work
 * item. The dialog is seeded with the controller's current offset and length. On OK, the
 * controller moves to the dialog's new offset. The jump text is then parsed into a jump step on
 * the work item.
 */
using Presentation.DataDisplay.Hex.Dialogs;
using Presentation.DataDisplay.Hex.HexView;
using System.Globalization;
using System.Windows.Forms;
using Utils.Collections;
using Presentation.Core;

namespace Presentation.DataDisplay.Hex.Commands
{
    class GoToCommand : ICommand
    {
        private readonly HexDataViewController _controller;
        public GoToCommand(HexDataViewController controller)
        {
            this._controller = controller;
        }

        public void Run()
        {
            var dlg = new GoToWindow(this._controller.Offset, this._controller.Length);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this._controller.SetOffset(dlg.NewOffset);

                var controller = (HexDataDisplayerWorkItem)this._controller.ViewContent.WorkItem;
                long value;

                // Hex mode parses "1A" as 26. The None style accepts only plain decimal digits, so
                // a sign or surrounding spaces make parsing fail.
                var numberStyle = dlg.SelectedInputType == GoToWindow.InputType.Hex ? NumberStyles.HexNumber : NumberStyles.None;
                // If parsing fails, JumpStep keeps its previous value, while the offset set above
                // stays applied.
                if (long.TryParse(dlg.JumpOffset, numberStyle, null, out value))
                {
                    controller.JumpStep = new Pair<long, bool>(value, true);
                }
            }
        }
    }
}
