/*
 * Wraps an integer offset and renders it as text. The format (decimal, hex or both) is chosen by
 * the shared HexDataDisplayerController.InfoBase setting each time ToString runs, so one instance
 * can print differently after that setting changes.
 */
using System;
using Components.HexView;

namespace Presentation.DataDisplay.Hex.ResultsOutput
{
    public class ResultsOffset
    {
        #region Properties

        public int Value { get; private set; }
        #endregion //Properties

        #region Constructor

        public ResultsOffset(int offset)
        {
            this.Value = offset;
        }
        #endregion  //Constructor

        #region Methods

        public override string ToString()
        {
            // Stays null, and is returned as null, if InfoBase matches none of the cases below.
            string offset = null;
            switch (HexDataDisplayerController.InfoBase)
            {
                case HexInfoBase.Decimal:
                    offset = this.Value.ToString();
                    break;
                case HexInfoBase.Hex:
                    // Uppercase hex without padding, so 255 becomes "0xFF".
                    offset = string.Format("0x{0:X}", this.Value);
                    break;
                case HexInfoBase.Both:
                    // Both placeholders use the same argument, so 255 becomes "255 / 0xFF".
                    offset = string.Format("{0} / 0x{0:X}", this.Value);
                    break;
            };

            return offset;
        }
        #endregion //Methods
    }
}
