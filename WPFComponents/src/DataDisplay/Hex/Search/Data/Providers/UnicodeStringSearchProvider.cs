/*
 * Finds a text term stored at 2 bytes per character, in either byte order. Search first filters
 * positions by the low byte of the first term character. It then checks for a little-endian match
 * starting at that position and, if that fails, a big-endian match starting one byte earlier, and
 * reports where the match starts. Init stores the term, lowered when the search is
 * case-insensitive.
 */
using System;
using WPFComponents.DataDisplay.Hex.Search.Configurations;
using Zalvetor.LegacyPlugins.Search.String;
using Utils.Data;

namespace WPFComponents.DataDisplay.Hex.Search.Data.Providers
{
    [SearchProvider("Unicode", "Strings", Description = "SearchProviderDescription2BytesPerCharacter")]
    class UnicodeStringSearchProvider : ISearchProvider
    {
        private const char MAX_BASIC_UNICODE = 'ÿ';

        private char[] _termChars;

        private bool _caseSensitive;

        [SearchConfigurationInstance]
        private StringSearchConfiguration _stringSearchConfiguration;

        public void Init()
        {
            var term = _stringSearchConfiguration.CaseSensitive
                ? _stringSearchConfiguration.Term
                : _stringSearchConfiguration.Term.ToLower();
            _termChars = term.ToCharArray();
            _caseSensitive = _stringSearchConfiguration.CaseSensitive;
        }

        private bool _basicUnicode = true;

        public void Search(byte[] buffer, int length, int addtionalLength, int overlapLength,
            SearchResultCollection searchResults)
        {
            // Only the low 8 bits of the first character serve as a quick filter. For a
            // case-insensitive term starting with 'a', both 0x61 and 0x41 pass.
            byte firstCharForward = (byte)(_termChars[0] & 0xff);
            byte firstCharForwardLower = (byte)(Char.ToLower(_termChars[0]) & 0xff);
            byte firstCharForwardUpper = (byte)(Char.ToUpper(_termChars[0]) & 0xff);

            // A case-sensitive search needs only the single-byte test. So does a first character
            // whose lower and upper forms share a low byte, such as a digit.
            bool basicUnicode = _caseSensitive ? _caseSensitive : firstCharForwardLower == firstCharForwardUpper;

            // The limit leaves room after i for the whole term at 2 bytes per character.
            for (var i = 0; i < length + addtionalLength - _termChars.Length * 2; i++)
            {
                if (basicUnicode)
                {
                    if (buffer[i] != firstCharForward)
                    {
                        continue;
                    }
                }
                else
                {
                    if (buffer[i] != firstCharForwardLower && buffer[i] != firstCharForwardUpper)
                    {
                        continue;
                    }
                }

                var correct = false;
                Endianity endian = Endianity.LittleEndian;
                // A little-endian match starts at i, where the low byte comes first; the
                // big-endian form starts one byte before i, where the low byte comes second.
                // With i equal to 0 there is no byte before i.
                if (CheckSpecificEndianity(buffer, i, endian))
                {
                    correct = true;
                }
                else
                {
                    endian = Endianity.BigEndian;
                    if (i > 0 && CheckSpecificEndianity(buffer, i - 1, endian))
                    {
                        correct = true;
                    }
                }

                if (correct)
                {
                    int termLength = _termChars.Length*2;
                    int offset = endian == Endianity.BigEndian ? 1 : 0;
                    // Reads termLength bytes from the match start in the matched byte order, so a
                    // case-insensitive result shows the data's casing.
                    string foundString = _caseSensitive ? _stringSearchConfiguration.Term : TextOperations.ReadString(buffer, i - offset, termLength, TextEncoding.Unicode, endian);

                    // The reported offset is where the 2-byte sequence starts, so a big-endian
                    // match is one byte before i.
                    var searchResult = new SearchResult(i - offset, termLength, foundString);
                    searchResults.Add(searchResult);
                }
            }
        }

        private void IsBasicUnicode()
        {
            for (var i = 0; i < _termChars.Length && _basicUnicode; i++)
            {
                if (_termChars[i] > Byte.MaxValue)
                {
                    _basicUnicode = false;
                }
            }
        }

        /// <summary>
        /// Reads each 16-bit unit at offset + 2*i in the given byte order and compares it with the
        /// term character, lowering both sides when case-insensitive. The first difference returns
        /// false.
        /// </summary>
        private bool CheckSpecificEndianity(byte[] buffer, int offset, Endianity endianity)
        {
            for (var i = 0; i < _termChars.Length; i++)
            {
                if (!_caseSensitive)
                {
                    if (Char.ToLower((char) Bits.Read16(buffer, offset + i*2, endianity)) != Char.ToLower(_termChars[i]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (Bits.Read16(buffer, offset + i * 2, endianity) != _termChars[i])
                    {
                        return false;
                    }
                }   
            }

            return true;
        }

        public int RequiredWindowLength
        {
            // Two bytes per term character, which is the byte span of a match.
            get { return _termChars.Length * 2; }
        }
    }
}
