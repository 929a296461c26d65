/*
 * Handles a forward or backward jump in the hex view. When the displayer's work item holds an
 * enabled offset jump, the current offset moves by that amount; otherwise a GoToCommand runs
 * instead.
 */
using Infrastructure.Commands;
using Presentation.Core;
using Presentation.DataDisplay.Hex.HexView;
using Presentation.Properties;
using Utils.Collections;

namespace Presentation.DataDisplay.Hex.Commands
{
    class JumpCommand: Presentation.Core.ICommand
    {
        private readonly HexDataViewController _controller;
        private readonly JumpDirection _direction;

        public JumpCommand(HexDataViewController controller, JumpDirection direction)
        {
            _controller = controller;
            _direction = direction;
        }

        public void Run()
        {
            var workItem = (HexDataDisplayerWorkItem)_controller.ViewContent.WorkItem;
            var pair = workItem.OffsetJump;
            long offsetJump;
            // A null pair or a false B falls through to GoToCommand, so no jump happens without a
            // set step.
            if (pair != null && pair.B)
            {
                offsetJump = pair.A;
                if (_direction == JumpDirection.Backward)
                {
                    // Backward negates the step: an Offset of 1000 with an A of 256 gives
                    // SetOffset(744).
                    offsetJump = -offsetJump;
                }
                _controller.SetOffset(_controller.Offset + offsetJump);
            }
            else
            {
                var goToCommand = new GoToCommand(_controller);
                goToCommand.Run();
            }
        }

        internal enum JumpDirection
        {
            Forward,
            Backward
        }
    }
}
