/*
 * Reads the selected bytes as packed decimal digits, low nibble first, giving two digits for each
 * selected byte. Decoding stops quietly at the first nibble above 10 and returns the digits read
 * so far. Null comes only from a missing buffer, an empty selection or an exception.
 */
using System.Text;
using Zalvetor.LegacyPlugins.Values;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("Reverse Nibbles number Display", Author = "Zalvetor", Version = "1.0", Date = "10/01/2009", DateFormat = "MM/dd/yyyy")]
    public class NumberValuePlugin12 : ValueDisplayerPlugin
    {
        [ValueProperty(Name = "ValuePropertyNameNumber", Path = "ValuePropertyPathNumbersReverseNibbles")]
        public string ReverseNibblesNumberValue
        {
            get
            {
                if (Buffer == null)
                    return null;

                if (SelectionLength < 1)
                    return null;

                try
                {
                    StringBuilder sb = new StringBuilder();
                    int digitCount = SelectionLength * 2;
                    if (digitCount > 0)
                    {
                        for (int i = 0; i < digitCount; i++)
                        {
                            // For a two-byte selection of 21 F3 the digits are 1, 2 and 3, then F
                            // ends the string, giving "123".
                            byte num = (byte)(Buffer[i / 2] >> ((i & 1) != 0 ? 4 : 0) & 0xF);
                            if (num == 10)
                                num = 0;
                            if (num > 10)
                                break;
                            sb.Append((char)(num + 0x30));
                        }
                        return sb.ToString();
                    }
                    else return null;
                }
                catch
                {
                    // A selection longer than the buffer makes the index run out of range, and
                    // that case returns null here.
                    return null;
                }
            }
        }
    }
}
