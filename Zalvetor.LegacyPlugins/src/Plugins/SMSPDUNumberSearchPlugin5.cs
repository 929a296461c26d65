/*
 * Searches for SMS address fields: a digit count from 1 to 32, a type byte of 0x91, 0x81 or 0x85,
 * then packed digits with the low nibble first. Every offset is tried, and candidates with a digit
 * nibble above 10 are dropped. The decoded number can be filtered against the configured one by
 * substring or exact match. Each hit covers the count byte, the type byte and the digit bytes.
 */
using System;
using System.Text;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Zalvetor.LegacyPlugins.DynamicDialog.Design;
using Zalvetor.LegacyPlugins.Search.Configurations;
using Zalvetor.LegacyPlugins.Search.String;
using Utils.Data;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("SMS PDU numbers search", Author = "Zalvetor", Version = "1.0", Date = "18/04/2009", DateFormat = "dd/MM/yyyy")]
    [SearchProvider("SMS PDU numbers", "Numbers", Description = "SearchProviderDescriptionSMSPDUNumbers")]
    public class SMSPDUNumberSearchPlugin5 : DataSearchPlugin
    {
        [SearchConfigurationInstance]
        private SampleConfiguration3 _sampleConfiguration;

        #region Private variables
        private byte[] _numberBytes;
        #endregion

        public override void Init()
        {
            _numberBytes = TextOperations.GetStringBytes(_sampleConfiguration.Number, TextEncoding.UTF8);
            // Sixteen bytes hold the count byte, the type byte and 14 digit bytes, which is up to
            // 28 digits.
            RequiredWindowLength = 16;
        }

        public override void SearchInternal(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults)
        {
            if (length + addtionalLength < 15)
                return;

            // Each start keeps at least 16 bytes in range; counts that need more digit bytes can
            // read past the data, and the catch then skips that offset.
            for (int i = 0; i < length + addtionalLength - 15; i++)
            {
                try
                {
                    int digitCount = buffer[i]; // length in digit representation
                    if (digitCount > 0 && digitCount <= 32)
                    {
                        bool keepGoing = true;
                        StringBuilder sb = new StringBuilder();
                        // International (+), National (no +) or 0x85
                        if (buffer[i + 1] != 0x91 && buffer[i + 1] != 0x81 && buffer[i + 1] != 0x85)
                            continue;

                        // Only the international type adds '+', so an exact match against a
                        // configured "+..." number needs this type byte.
                        if (buffer[i + 1] == 0x91)
                            sb.Append('+');

                        for (int j = 0; j < digitCount; j++)
                        {
                            byte num = (byte)(buffer[i + 2 + j / 2] >> ((j & 1) != 0 ? 4 : 0) & 0xF);
                            // A nibble of 10 is shown as 0; any nibble above 10 rejects the
                            // candidate.
                            if (num == 10)
                                num = 0;
                            if (num > 10)
                            {
                                keepGoing = false;
                                break;
                            }
                            sb.Append((char)(num + 0x30));
                        }

                        if (!keepGoing)
                            continue;

                        // The span is the count and type bytes plus the digit bytes rounded up: 11
                        // digits give 6 + 2 = 8 bytes.
                        int bytesLength = (digitCount + 1) / 2 + 2;
                        string number = sb.ToString();

                        // An empty configured number keeps every candidate; partial mode needs the
                        // configured number as a substring, and exact mode needs the strings to be
                        // equal.
                        if (!string.IsNullOrEmpty(_sampleConfiguration.Number) &&
                            ((_sampleConfiguration.AllowMatchPartial == true && number.IndexOf(_sampleConfiguration.Number) == -1) ||
                            (_sampleConfiguration.AllowMatchPartial == false && number != _sampleConfiguration.Number)))
                        {
                            continue;
                        }
                        SearchResult searchResult = new SearchResult(i, bytesLength, number);
                        searchResults.Add(searchResult);
                    }
                }
                catch { }
            }
        }
    }

    [SearchConfiguration("SearchConfigurationAttributeNumbersSampleConfiguration")]
    public class SampleConfiguration3 : IDynamicDialogSection
    {
        [Field(Left = 10, Top = 20)]
        [Text("TextAttributeNumber")]
        [ReadOnly(true)]
        public string TermDescription;

        public bool Validate(out string errorString, out string[] problematicFieldNames)
        {
            // Digits and '+' pass in any position, and an empty Number passes, which turns off
            // filtering.
            foreach (char c in Number)
            {
                if (!char.IsDigit(c) && c != '+')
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
