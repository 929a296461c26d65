/*
 * Wraps an integer length and formats it as decimal, hex or both, reading the display base from
 * HexDataDisplayerController on each ToString call.
 */
using Components.HexView;

namespace Presentation.DataDisplay.Hex.ResultsOutput
{
    public class ResultsLength
    {
        public ResultsLength(int length)
        {
            Value = length;
        }

        public override string ToString()
        {
            string res = null;
            // Any base outside these three cases leaves res null, so null is returned.
            switch (HexDataDisplayerController.InfoBase)
            {
                case HexInfoBase.Decimal:
                    res = Value.ToString();
                    break;
                case HexInfoBase.Hex:
                    res = string.Format("0x{0:X}", Value);
                    break;
                case HexInfoBase.DecimalAndHex:
                    // Both placeholders use argument 0, so 26 renders as "26 / 0x1A".
                    res = string.Format("{0} / 0x{0:X}", Value);
                    break;
            }
            return res;
        }

        public int Value { get; private set; }
    }
}
