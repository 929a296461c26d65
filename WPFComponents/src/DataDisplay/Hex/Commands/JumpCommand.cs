/*
 * Moves the hex view forward or backward by the step held in the work item's OffsetJump, or opens
 * the go-to dialog when no step is set.
 */
using WPFComponents.DataDisplay.Hex.HexView;
using Utils.Collections;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    internal class JumpCommand : Core.ICommand
    {
        #region Members

        readonly HexDataViewController _controller;
        readonly JumpDirection _direction;

        #endregion

        #region Constructor

        public JumpCommand(HexDataViewController controller, JumpDirection direction)
        {
            _controller = controller;
            _direction = direction;
        }
        #endregion

        #region Public Methods

        public void Run()
        {
            var workItem = (HexDataDisplayerWorkItem)_controller.ViewContent.WorkItem;

            // OffsetJump pairs the step (A) with a flag (B) saying whether it is set; a null pair
            // or a false flag both lead to the go-to dialog.
            var jump = workItem.OffsetJump;
            if (jump != null)
            {
                var offset = jump.A;
                var isSet = jump.B;
                if (isSet)
                {
                    // Backward negates the step: offset 0x200 with step 0x40 moves to 0x1C0.
                    if (_direction == JumpDirection.Backward)
                        offset = -offset;

                    _controller.SetOffset(_controller.Offset + offset);

                    return;
                }
            }

            // With no step set, the go-to dialog is shown instead.
            var command = new GoToCommand(_controller);
            command.Run();
        }
        #endregion

        internal enum JumpDirection
        {
            Forward,
            Backward
        }
    }
}
