/*
 * Scans raw data for ICCID digit strings stored as packed decimal digits, low nibble first. Every
 * byte 0x98 is a possible start; 18, 19 and then 20 digits are decoded, and the first length with
 * a valid Luhn checksum is kept. Hits can be filtered against the configured number and are
 * reported with the digit string and the bytes they cover.
 */
using System.Text;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Zalvetor.LegacyPlugins.DynamicDialog.Design;
using Zalvetor.LegacyPlugins.Search.Configurations;
using Zalvetor.LegacyPlugins.Search.String;
using Utils.Data;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("ICCID Search", Author = "Zalvetor", Version = "1.0", Date = "19/04/2009", DateFormat = "dd/MM/yyyy")]
    [SearchProvider("ICCID", "SIM", Description = "SearchProviderDescriptionSearchForICCID")]
    public class ICCIDSearchPlugin10 : DataSearchPlugin
    {
        [SearchConfigurationInstance]
        private SampleConfiguration1 _sampleConfiguration;

        #region Private variables
        private byte[] _numberBytes;
        #endregion

        public override void Init()
        {
            _numberBytes = TextOperations.GetStringBytes(_sampleConfiguration.Number, TextEncoding.UTF8);
            // Ten bytes hold the longest candidate, 20 digits at two per byte.
            RequiredWindowLength = 10;
        }

        public override void SearchInternal(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults)
        {
            if (length + addtionalLength < 9)
                return;

            StringBuilder numSb = new StringBuilder();
            // Stopping nine bytes short keeps buffer[i + 9], the last byte a 20-digit read
            // touches, in range.
            for (int i = 0; i < length + addtionalLength - 9; i++)
            {
                // Because the low nibble is read first, a byte 0x98 decodes to the digits 8 then
                // 9, so every hit starts with 89.
                if (buffer[i] == 0x98)
                {
                    bool parityKeepGoing = true;
                    int parity = 0;
                    int numLen;
                    // If no length passes the checksum, the loop ends with numLen at 21 and a
                    // parity that is nonzero mod 10, so nothing is reported.
                    for (numLen = 18; numLen <= 20; numLen++)
                    {
                        parity = 0;
                        parityKeepGoing = true;
                        numSb.Length = 0;

                        for (int j = 0; j < numLen; j++)
                        {
                            byte num = (byte)((buffer[i + j / 2] >> ((j & 1) != 0 ? 4 : 0) & 0xF));
                            if (num > 9)
                            {
                                // On a non-decimal nibble the scan resumes past the bytes already
                                // read; a bad nibble at j = 5 adds 2 to i, and the outer i++ makes
                                // the next start i + 3.
                                i += j / 2;
                                parityKeepGoing = false;
                                break;
                            }
                            numSb.Append((char)(num + 0x30));
                            // Luhn doubling: digits whose index parity matches the length's parity
                            // are every second digit counting left from the check digit, and a
                            // doubled 7 gives 14, which reduces to 5.
                            if ((j & 1) == (numLen & 1))
                            {
                                num *= 2;
                                if (num > 9)
                                    num -= 9;
                            }
                            parity += num;
                        }

                        if (parityKeepGoing == false || parity % 10 == 0)
                            break;
                    }

                    if (parityKeepGoing == true && parity % 10 == 0)
                    {
                        // Two digits per byte, rounded up: 18 digits cover 9 bytes, and 19 or 20
                        // digits cover 10.
                        int bytesLength = (numLen + 1) / 2;
                        string number = numSb.ToString();

                        // An empty configured number keeps every checksum-valid hit; otherwise
                        // partial mode needs the configured digits as a substring and exact mode
                        // needs the whole string to be equal.
                        if (!string.IsNullOrEmpty(_sampleConfiguration.Number) &&
                            ((_sampleConfiguration.AllowMatchPartial == true && number.IndexOf(_sampleConfiguration.Number) == -1) ||
                            (_sampleConfiguration.AllowMatchPartial == false && number != _sampleConfiguration.Number)))
                        {
                            continue;
                        }
                        SearchResult ICCIDSearchResult = new SearchResult(i, bytesLength, number);
                        searchResults.Add(ICCIDSearchResult);
                    }
                }
            }
        }
    }

    [SearchConfiguration("SearchConfigurationAttributeNumbersSampleConfiguration")]
    public class SampleConfiguration1 : IDynamicDialogSection
    {
        [Field(Left = 10, Top = 20)]
        [Text("TextAttributeNumber")]
        [ReadOnly(true)]
        public string TermDescription;

        public bool Validate(out string errorString, out string[] problematicFieldNames)
        {
            // Only decimal digits pass, and an empty Number passes, which turns off filtering in
            // the search.
            foreach (char c in Number)
            {
                if (!char.IsDigit(c))
                {
                    errorString = "Invalid digit(s) specified";
                    problematicFieldNames = new string[] { "Number" };
                    return false;
                }
            }
            errorString = null;
            problematicFieldNames = null;
            return true;
        }

        [Field(Left = 60, Top = 17, Width = 190)]
        public string Number { get; set; }

        [Field(Left = 12, Top = 40, Width = 190)]
        [Text("TextAttributeAllowPartialMatch")]
        [DefaultValue(true)]
        public bool AllowMatchPartial { get; set; }
    }
}
