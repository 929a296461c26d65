using System.Text;
using Zalvetor.LegacyPlugins.Values;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("SMSC number Display", Author = "Zalvetor", Version = "1.0", Date = "03/16/2009", DateFormat = "MM/dd/yyyy")]
    public class NumberValuePlugin2 : ValueDisplayerPlugin
    {
        [ValueProperty(Name = "ValuePropertyNameSMSCNumber", Path = "ValuePropertyPathNumbersSMS")]
        public string SMSCNumberValue
        {
            get
            {
                // Six bytes at least: a length byte, a type byte and some BCD digits.
                if (Buffer == null || Buffer.Length < 6)
                    return null;

                try
                {
                    StringBuilder sb = new StringBuilder();
                    // Here the first byte counts octets that include the type byte, so octetCount - 1 digit
                    // bytes follow.
                    int octetCount = Buffer[0];
                    // ~32 characters
                    if (octetCount <= 16 && octetCount >= 2)
                    {
                        // International (+), National (no +)
                        if (Buffer[1] != 0x91 && Buffer[1] != 0x81)
                            return null;

                        if (Buffer[1] == 0x91)
                            sb.Append('+');

                        // Takes two nibbles from each of the octetCount - 1 digit bytes; 0xF in the last
                        // byte is filler for an odd digit count.
                        for (int i = 0; i / 2 < octetCount - 1; i++)
                        {
                            byte num = (byte)(Buffer[2 + i / 2] >> ((i & 1) != 0 ? 4 : 0) & 0xF);
                            if (num == 0xF && i / 2 == octetCount - 2)
                                break;
                            if (num == 10)
                                num = 0;
                            // Any other nibble above 0xA rejects the whole value, not just cuts it
                            // short.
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
