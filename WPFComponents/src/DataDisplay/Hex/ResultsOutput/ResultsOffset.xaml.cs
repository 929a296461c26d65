/*
 * Holds an integer offset and formats it on demand in decimal, uppercase hex or both, chosen by
 * the static HexDataDisplayerController.InfoBase at each ToString call.
 */
using Components.HexView;

namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
    public class ResultsOffset
    {
        public ResultsOffset(int offset)
        {
            this.Value = offset;
        }

        public override string ToString()
        {
            string display = null;
            switch (HexDataDisplayerController.InfoBase)
            {
                case HexInfoBase.Decimal:
                    display = this.Value.ToString();
                    break;
                case HexInfoBase.Hex:
                    // X gives uppercase digits without padding, so an offset of 26 renders as
                    // "0x1A".
                    display = string.Format("0x{0:X}", this.Value);
                    break;
                case HexInfoBase.Both:
                    // Decimal first, then hex of the same value: 26 becomes "26 / 0x1A".
                    display = string.Format("{0} / 0x{0:X}", this.Value);
                    break;
            }
            return display;
        }

        public int Value { get; private set; }
    }
}
