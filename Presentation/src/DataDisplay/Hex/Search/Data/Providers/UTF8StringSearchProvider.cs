using System;
using System.Text;
using Zalvetor.LegacyPlugins.Search.String;

namespace Presentation.DataDisplay.Hex.Search.Data.Providers
{
    [SearchProvider("UTF-8", "Strings", Description = "SearchProviderDescriptionUpTo6BytesPerCharacter")]
    class UTF8StringSearchProvider : ISearchProvider
    {
        #region Members

        private char[] _termChars;
        private bool _caseSensitive;
        private int _lengthInBytes;

        [SearchConfigurationInstance]
        private Configurations.StringSearchConfiguration _stringSearchConfiguration;

        #endregion

        #region ISearchProvider Members

        public void Init()
        {
            // For case-insensitive search the term is stored lower-cased, and each character is
            // compared lower-cased again.
            string term = _stringSearchConfiguration.CaseSensitive ? _stringSearchConfiguration.Term : _stringSearchConfiguration.Term.ToLower();
            _termChars = term.ToCharArray();
            GetStringLenInBytes();
            _caseSensitive = _stringSearchConfiguration.CaseSensitive;
        }

        public void Search(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults)
        {
            // Every offset where a full term-length window still fits is tried, including the
            // additional bytes past length.
            for(int i=0; i <= ((length + addtionalLength) - _lengthInBytes); i++)
            {
                bool isPosibleMatch = CheckAtOffset(buffer, i);
                if (isPosibleMatch)
                {
                    // In case-insensitive mode the text actually found in the buffer is reported,
                    // since its casing can differ from the term.
                    var foundText = _caseSensitive ? _stringSearchConfiguration.Term : Utils.Data.TextOperations.ReadString(buffer, i, _lengthInBytes, Utils.Data.TextEncoding.UTF8);
                    var result = new SearchResult(i, _lengthInBytes, foundText);
                    searchResults.Add(result);
                }
            }
        }

        /// <summary>
        /// Decodes one UTF-8 character at a time and compares it with the term, stopping at the
        /// first mismatch or invalid lead byte.
        /// </summary>
        private bool CheckAtOffset(byte[] buffer, int offset)
        {
            //in all times make sure that it starts with the first char of UTF8 so the String.IndexOf wont mismatch
            int charStart = IsUTF8CharStart(buffer[offset]);
            if (charStart < 0)
            {//in this case the byte is not a character start
                return false;
            }


            int offDelta = 0;
            for (int i = 0; i < _termChars.Length; i++)
            {
                charStart = IsUTF8CharStart(buffer[offset + offDelta]);
                if (charStart <= -1)
                    return false;

                // Stops when the character's bytes would run past the end of the buffer.
                if (offset + offDelta + charStart > buffer.Length)
                    return false;


                char[] decodedChars = Encoding.UTF8.GetChars(buffer, offset + offDelta, charStart);
                char current = decodedChars[0];
                if (!_caseSensitive)
                {//make it lower in case it needs not to be case sensitive
                    if (char.ToLower(current) != char.ToLower(_termChars[i]))
                    {
                        return false;
                    }
                }
                else if (current != _termChars[i])
                {
                    return false;
                }

                // A four-byte sequence decodes to a surrogate pair whose low half is the next term character.
                if (decodedChars.Length > 1 && char.IsHighSurrogate(current))
                {
                    i++;
                    if (i >= _termChars.Length || decodedChars[1] != _termChars[i])
                        return false;
                }

                // Advances by the byte length of the decoded character, for example 2 for a
                // two-byte sequence.
                offDelta += charStart;
            }

            //all checks were passed successfuly
            return true;
        }

        /// <summary>
        /// Returns the byte count of the sequence started by this lead byte, 1 to 6, or -1 for a
        /// continuation or invalid byte.
        /// </summary>
        int IsUTF8CharStart(byte input)
        {
            if ((input & 0x80) == 0)
                return 1;

            if ((input & 0xE0) == 0xC0)
                return 2;

            if ((input & 0xF0) == 0xE0)
                return 3;

            if ((input & 0xF8) == 0xF0)
                return 4;

            if ((input & 0xFC) == 0xF8)
                return 5;

            if ((input & 0xFE) == 0xFC)
                return 6;

            return -1;

        }

        /// <summary>
        /// The window length is the UTF-8 byte count of the term, for example "été" gives 5 bytes
        /// for 3 characters.
        /// </summary>
        private void GetStringLenInBytes()
        {
            //if searching in case sensitive mode, the length of the buffer must be equal to the number of bytes
            _lengthInBytes = Encoding.UTF8.GetByteCount(_termChars);
        }

        public int RequiredWindowLength
        {
            get { return _lengthInBytes; }
        }
        #endregion
    }
}
