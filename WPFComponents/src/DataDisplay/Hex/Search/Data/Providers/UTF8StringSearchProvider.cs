/*
 * Finds a text term encoded as UTF-8. At each buffer offset it decodes one character at a time
 * from its lead byte and compares it with the next term character. Init stores the term, lowered
 * when the search is case-insensitive, along with its UTF-8 byte count. That count bounds the scan
 * and serves as each result's length and as the window size.
 */
using System;
using System.Text;
using WPFComponents.DataDisplay.Hex.Search.Configurations;
using Utils.Data;
using Zalvetor.LegacyPlugins.Search.String;

namespace WPFComponents.DataDisplay.Hex.Search.Data.Providers
{
    [SearchProvider("UTF-8", "Strings", Description = "SearchProviderDescriptionUpTo6BytesPerCharacter")]
    class UTF8StringSearchProvider : ISearchProvider
    {
        private char[] _termChars;

        private bool _caseSensitive;

        private int _lengthInBytes;

        [SearchConfigurationInstance]
        private StringSearchConfiguration _stringSearchConfiguration;

        public void Init()
        {
            // The term is lowered here, and CheckAtOffset lowers the decoded characters, so a
            // case-insensitive comparison lowers both sides.
            string term = _stringSearchConfiguration.CaseSensitive
                ? _stringSearchConfiguration.Term
                : _stringSearchConfiguration.Term.ToLower();

            _termChars = term.ToCharArray();

            GetStringLenInBytes();

            _caseSensitive = _stringSearchConfiguration.CaseSensitive;
        }

        public void Search(byte[] buffer, int length, int addtionalLength, int overlapLength,
            SearchResultCollection searchResults)
        {
            // The <= lets a term that ends exactly on the last byte of the window still be found.
            for (var i = 0; i <= length + addtionalLength - _lengthInBytes; i++)
            {
                var match = CheckAtOffset(buffer, i);
                if (match)
                {
                    // A case-sensitive hit is identical to the configured term, so nothing needs
                    // decoding. Otherwise the text is read from the buffer and keeps the data's
                    // casing.
                    string foundString = _caseSensitive ? _stringSearchConfiguration.Term : TextOperations.ReadString(buffer, i, _lengthInBytes, TextEncoding.UTF8);
                    var searchResult = new SearchResult(i, _lengthInBytes, foundString);
                    searchResults.Add(searchResult);
                }
            }
        }

        /// <summary>
        /// Returns true when each term character decodes in sequence from offset. A byte that is
        /// not a lead byte, or a sequence that would run past the buffer end, returns false.
        /// </summary>
        private bool CheckAtOffset(byte[] buffer, int offset)
        {
            // First check if starting from offset we have a character
            if (IsUTF8CharStart(buffer[offset]) < 0)
            {
                return false;
            }

            var currentOffset = 0;

            for (var i = 0; i < _termChars.Length; i++)
            {
                // For example, lead byte 0xC3 gives 2, because 0xC3 & 0xE0 is 0xC0. The offset
                // then advances by that count to the next lead byte.
                var characterLength = IsUTF8CharStart(buffer[offset + currentOffset]);

                if (characterLength <= -1)
                {
                    return false;
                }

                if (offset + currentOffset + characterLength > buffer.Length)
                {
                    return false;
                }

                // Only the first decoded char is compared here. A second char appears only for a
                // surrogate pair, which is handled below.
                char[] characters = Encoding.UTF8.GetChars(buffer, offset + currentOffset, characterLength);
                char character = characters[0];

                if (!_caseSensitive)
                {
                    if (Char.ToLower(character) != Char.ToLower(_termChars[i]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (character != _termChars[i])
                    {
                        return false;
                    }
                }

                // A four-byte sequence decodes to a surrogate pair; its low half is compared with the
                // next term character.
                if (characters.Length > 1 && Char.IsHighSurrogate(character))
                {
                    i++;
                    if (i >= _termChars.Length || characters[1] != _termChars[i])
                    {
                        return false;
                    }
                }

                currentOffset += characterLength;
            }

            return true;
        }

        /// <summary>
        /// Reads how many bytes a UTF-8 lead byte announces from its high bits: 1 for ASCII up to
        /// 6. It returns -1 for a continuation byte (10xxxxxx) and for 0xFE and 0xFF.
        /// </summary>
        private int IsUTF8CharStart(byte input)
        {
            if ((input & 0x80) == 0x00)
            {
                return 1;
            }
            if ((input & 0xE0) == 0xC0)
            {
                return 2;
            }
            if ((input & 0xF0) == 0xE0)
            {
                return 3;
            }
            if ((input & 0xF8) == 0xF0)
            {
                return 4;
            }
            if ((input & 0xFC) == 0xF8)
            {
                return 5;
            }
            if ((input & 0xFE) == 0xFC)
            {
                return 6;
            }

            return -1;
        }

        private void GetStringLenInBytes()
        {
            // Byte count of the stored term: "é" takes 2 bytes, and "a€" takes 4.
            _lengthInBytes = Encoding.UTF8.GetByteCount(_termChars);
        }

        public int RequiredWindowLength
        {
            get { return _lengthInBytes; }
        }
    }
}
