/*
 * Searches for a user-given digit string stored as packed nibbles, low nibble first. Init packs
 * the string into two byte patterns, one starting on a byte boundary and one shifted by a nibble.
 * SearchInternal compares both patterns at every offset and masks off the half-bytes that lie
 * outside the digits. A leading '+' becomes the nibbles 1 and 9, which pack to the byte 0x91; in
 * that case only the aligned pattern is used.
 */
using System;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Zalvetor.LegacyPlugins.DynamicDialog.Design;
using Zalvetor.LegacyPlugins.Search.String;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("Reverse nibbles numbers search", Author = "Zalvetor", Version = "1.0", Date = "18/04/2009", DateFormat = "dd/MM/yyyy")]
    [SearchProvider("Reverse nibbles numbers", "Numbers", Description = "SearchProviderDescriptionReverseNibbleNumbers")]
    public class ReverseNibbleNumberSearchPlugin11 : DataSearchPlugin
    {
        [SearchConfigurationInstance]
        private SampleConfiguration2 _sampleConfiguration;

        #region Private variables
        /// <summary>
        /// Aligned pattern: digit k goes in byte k / 2, in the low nibble for even k.
        /// </summary>
        private NibblesData _data1;
        /// <summary>
        /// Shifted pattern: digit k goes in byte (k + 1) / 2, with the first digit in the high half
        /// of byte 0; Buffer stays null when the string starts with '+'.
        /// </summary>
        private NibblesData _data2;
        #endregion
        struct NibblesData
        {
            public byte[] Buffer;
            /// <summary>
            /// False when the final byte carries only one digit in its low half, so only that half
            /// is compared.
            /// </summary>
            public bool UseLastNibble;
        }

        public override void Init()
        {
            string nibbles = _sampleConfiguration.Nibbles;
            bool isPlus = false;
            // Validate rejects an empty string, so nibbles[0] exists here.
            if (nibbles[0] == '+')
            {
                isPlus = true;
                nibbles = "19" + nibbles.Substring(1, nibbles.Length - 1);
            }
            _data1 = new NibblesData
            {
                Buffer = new byte[nibbles.Length / 2 + (nibbles.Length % 2 == 0 ? 0 : 1)],
                UseLastNibble = nibbles.Length % 2 == 0
            };
            // For "123" the aligned pattern is 21 03 with a half-used last byte, and the shifted
            // pattern is 10 32 with a full last byte.
            if (!isPlus)
            {
                _data2 = new NibblesData
                {
                    Buffer = new byte[(nibbles.Length + 1) / 2 + (nibbles.Length % 2 != 0 ? 0 : 1)],
                    UseLastNibble = nibbles.Length % 2 != 0
                };
            };
            for (int i = 0; i < nibbles.Length; i++)
            {
                byte num = byte.Parse(nibbles.Substring(i, 1), System.Globalization.NumberStyles.HexNumber);
                _data1.Buffer[i / 2] |= (byte)((num & 0xF) << ((i & 1) != 0 ? 4 : 0));
                if (!isPlus)
                    _data2.Buffer[(i + 1) / 2] |= (byte)((num & 0xF) << ((i & 1) == 0 ? 4 : 0));
            }

            // The window fits the longer pattern; the shifted pattern is one byte longer for an
            // even digit count and the same length for an odd one.
            RequiredWindowLength = isPlus ? _data1.Buffer.Length : Math.Max(_data1.Buffer.Length, _data2.Buffer.Length);
        }

        public override void SearchInternal(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults)
        {
            // Starts are taken only within the first length bytes; the extra bytes only complete a
            // pattern that begins earlier.
            for (int i = 0; i < length; i++)
            {
                // More bytes than the pattern length must remain from i onward, which keeps every
                // buffer[i + j] in range.
                if (length + addtionalLength - i > _data1.Buffer.Length)
                {
                    bool equal = true;
                    for (int j = 0; j < _data1.Buffer.Length; j++)
                    {
                        if (j < _data1.Buffer.Length - 1 || _data1.UseLastNibble)
                        {
                            if (buffer[i + j] != _data1.Buffer[j])
                            {
                                equal = false;
                                break;
                            }
                        }
                        else
                        {
                            if ((buffer[i + j] & 0xF) != (_data1.Buffer[j] & 0xF))
                            {
                                equal = false;
                                break;
                            }
                        }
                    }
                    if (equal)
                    {
                        SearchResult NumberSearchResult = new SearchResult(i, _data1.Buffer.Length, _sampleConfiguration.Nibbles);
                        searchResults.Add(NumberSearchResult);
                        // After an aligned hit the shifted pattern is not tried at the same
                        // offset, so one offset yields at most one result.
                        continue;
                    }
                }
                if (_data2.Buffer != null && length + addtionalLength - i > _data2.Buffer.Length)
                {
                    bool equal = true;
                    for (int j = 0; j < _data2.Buffer.Length; j++)
                    {
                        // Byte 0 of the shifted pattern holds a digit only in its high half, so
                        // its low half is ignored.
                        if (j == 0)
                        {
                            if ((buffer[i + j] & 0xF0) != (_data2.Buffer[j] & 0xF0))
                            {
                                equal = false;
                                break;
                            }
                        }
                        else if (j < _data2.Buffer.Length - 1 || _data2.UseLastNibble)
                        {
                            if (buffer[i + j] != _data2.Buffer[j])
                            {
                                equal = false;
                                break;
                            }
                        }
                        else
                        {
                            if ((buffer[i + j] & 0xF) != (_data2.Buffer[j] & 0xF))
                            {
                                equal = false;
                                break;
                            }
                        }
                    }
                    if (equal)
                    {
                        // The reported span includes the half-used first byte, and the text is the
                        // configured string as entered, including any '+'.
                        SearchResult NumberSearchResult = new SearchResult(i, _data2.Buffer.Length, _sampleConfiguration.Nibbles);
                        searchResults.Add(NumberSearchResult);
                    }
                }
            }
        }
    }

    [SearchConfiguration("SearchConfigurationAttributeNumbersSampleConfiguration")]
    public class SampleConfiguration2 : IDynamicDialogSection
    {
        [Field(Left = 10, Top = 20)]
        [Text("TextAttributeNibbles")]
        [ReadOnly(true)]
        public string TermDescription;

        public bool Validate(out string errorString, out string[] problematicFieldNames)
        {
            if (string.IsNullOrEmpty(Nibbles))
            {
                errorString = "Nibbles string must be specified";
                problematicFieldNames = new string[] { "Nibbles" };
                return false;
            }

            // '+' is allowed only at index 0, which Init rewrites, so the check starts at index 1.
            for (int i = 1; i < Nibbles.Length; i++)
            {
                if (Nibbles[i] == '+')
                {
                    errorString = "'+' can appear only as first nibble";
                    problematicFieldNames = new string[] { "Nibbles" };
                    return false;
                }
            }

            errorString = null;
            problematicFieldNames = null;
            return true;
        }

        [Field(Left = 60, Top = 17, Width = 190)]
        [Restrictions(@"[0-9a-fA-F]")]
        public string Nibbles { get; set; }
    }
}
