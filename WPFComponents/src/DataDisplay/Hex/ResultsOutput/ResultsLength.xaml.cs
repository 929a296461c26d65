/*
 * Wraps an integer length whose text form follows the static HexDataDisplayerController.InfoBase,
 * read on each ToString call, so output changes when that setting changes.
 */
using Components.HexView;

namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
    public class ResultsLength
    {
        public ResultsLength(int length)
        {
            this.Value = length;
        }

        public override string ToString()
        {
            string display = null;
            // An InfoBase value matching none of the three cases leaves display null.
            switch (HexDataDisplayerController.InfoBase)
            {
                case HexInfoBase.Decimal:
                    display = this.Value.ToString();
                    break;
                case HexInfoBase.Hex:
                    display = string.Format("0x{0:X}", this.Value);
                    break;
                case HexInfoBase.Both:
                    // Argument 0 is used twice, so 255 renders as "255 / 0xFF".
                    display = string.Format("{0} / 0x{0:X}", this.Value);
                    break;
            }
            return display;
        }

        public int Value { get; private set; }
    }
}
