/*
 * Decodes an SMS address field: a digit-count byte, a type byte, then packed digits with the low
 * nibble first. The getter returns null for fewer than six bytes, a count above 32, a type other
 * than 0x91 or 0x81, a nibble above 10, or any exception such as reading past the buffer.
 */
using System.Text;
using Zalvetor.LegacyPlugins.Values;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("SMS number Display", Author = "Zalvetor", Version = "1.0", Date = "03/16/2009", DateFormat = "MM/dd/yyyy")]
    public class NumberValuePlugin1 : ValueDisplayerPlugin
    {
        [ValueProperty(Name = "ValuePropertyNameSenderReciever", Path = "ValuePropertyPathNumbersSMS")]
        public string SMSNumberValue
        {
            get
            {
                if (Buffer == null || Buffer.Length < 6)
                    return null;

                try
                {
                    StringBuilder sb = new StringBuilder();
                    int digitCount = Buffer[0];
                    if (digitCount <= 32)
                    {
                        // International (+), National (no +)
                        if (Buffer[1] != 0x91 && Buffer[1] != 0x81)
                            return null;

                        if (Buffer[1] == 0x91)
                            sb.Append('+');

                        for (int i = 0; i < digitCount; i++)
                        {
                            // Digit i sits in byte 2 + i / 2, in the low nibble for even i; with
                            // the bytes 04 91 21 43 the result is +1234.
                            byte num = (byte)(Buffer[2 + i / 2] >> ((i & 1) != 0 ? 4 : 0) & 0xF);
                            // A nibble of 10 is shown as the digit 0.
                            if (num == 10)
                                num = 0;
                            if (num > 10)
                                return null;
                            sb.Append((char)(num + 0x30));
                        }
                        
                        return sb.ToString();
                    }
                    else return null;
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}
