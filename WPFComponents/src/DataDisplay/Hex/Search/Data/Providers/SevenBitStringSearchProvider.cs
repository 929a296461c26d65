/*
 * Searches for a text term packed at 7 bits per character, where the first character may start at
 * any bit of a byte. Init encodes the term 16 ways, at each of 8 bit offsets in normal and
 * reversed order, and keeps for each the packed bytes and masks for the partial first and last
 * bytes. Search tries every encoding at every byte position. A case-sensitive search compares the
 * masked edge bytes and the exact middle bytes. A case-insensitive search decodes the bits and
 * compares the lowered text.
 */
using WPFComponents.DataDisplay.Hex.Search.Configurations;
using Zalvetor.LegacyPlugins.Search.String;
using Utils.Data;

namespace WPFComponents.DataDisplay.Hex.Search.Data.Providers
{
    [SearchProvider("7 Bit", "Strings", Description = "SearchProviderDescription7BitsPerCharacter")]
    class SevenBitStringSearchProvider : ISearchProvider
    {
        /// <summary>
        /// One encoding of the term. It holds the packed bytes, masks that select the term's bits
        /// in the first and last byte, the bit offset inside the first byte, the total bit count,
        /// and the order flag passed to Encode7Bit and Read7Bit.
        /// </summary>
        private class SearchBuffer
        {
            public byte[] SearchBytes;

            public byte StartMask;
            public byte EndMask;

            public int BitOffset;
            public int BitCount;

            public bool Reversed;
        }

        [SearchConfigurationInstance]
        private StringSearchConfiguration _stringSearchConfiguration;

        private string _term;

        private SearchBuffer[] _searchBuffers;

        private bool _caseSensitive;

        private int _searchBytesLength;

        private int _searchBytesMaxLength;

        public void Init()
        {
            // Holds 16 slots, one for each of the 8 bit offsets in each of the two orders filled
            // by the loops below.
            _searchBuffers = new SearchBuffer[16];

            _caseSensitive = _stringSearchConfiguration.CaseSensitive;

            // The term is lowered once here, so the case-insensitive path only has to lower the
            // decoded text before comparing.
            _term = _caseSensitive
                ? _stringSearchConfiguration.Term
                : _stringSearchConfiguration.Term.ToLower();

            var searchBufferIndex = 0;

            byte startMask;
            byte endMask;

            for (var i = 0; i < 8; i++)
            {
                var searchBytes = TextOperations.Encode7Bit(_term, false, i, out startMask, out endMask);

                _searchBuffers[searchBufferIndex++] = new SearchBuffer()
                {
                    SearchBytes = searchBytes,
                    StartMask = startMask,
                    EndMask = endMask,
                    BitOffset = i,
                    BitCount = _term.Length*7,
                    Reversed = false,
                };

                // Only the non-reversed encodings update the maximum that RequiredWindowLength
                // returns.
                if (_searchBytesMaxLength < searchBytes.Length)
                {
                    _searchBytesMaxLength = searchBytes.Length;
                }
            }

            for (var i = 0; i < 8; i++)
            {
                var searchBytes = TextOperations.Encode7Bit(_term, true, i, out startMask, out endMask);

                _searchBuffers[searchBufferIndex++] = new SearchBuffer()
                {
                    SearchBytes = searchBytes,
                    StartMask = startMask,
                    EndMask = endMask,
                    BitOffset = i,
                    BitCount = _term.Length*7,
                    Reversed = true,
                };
            }

            // Rounds the bit count up to whole bytes. A 5-character term is 35 bits; 35/8 gives 4,
            // and the 3 leftover bits add 1, so the result is 5 bytes.
            _searchBytesLength = _term.Length*7/8 + ((_term.Length*7%8 == 0) ? 0 : 1);
        }
        
        public void Search(byte[] buffer, int length, int addtionalLength, int overlapLength,
            SearchResultCollection searchResults)
        {
            // The scan stops _searchBytesLength bytes before the end of the window.
            for (var i = 0; i < length + addtionalLength - _searchBytesLength; i++)
            {
                for (var bufferIndex = 0; bufferIndex < _searchBuffers.Length; bufferIndex++)
                {
                    // For example, a 5-character term is 35 bits; at bit offset 3, position i is
                    // tried only if i*8 + 38 bits lie within the window.
                    var searchBuffer = _searchBuffers[bufferIndex];

                    // Ensure offset does not exceed buffer length
                    if (i*8 + searchBuffer.BitOffset + searchBuffer.BitCount > (length + addtionalLength)*8)
                    {
                        continue;
                    }

                    if (_caseSensitive)
                    {
                        // The first and last bytes also carry bits of neighbouring data, so only
                        // the bits under the masks are compared. The middle bytes must match in
                        // full.
                        var sourceBits = (byte) (buffer[i]&searchBuffer.StartMask);
                        var searchBytesBits = (byte) (searchBuffer.SearchBytes[0]&searchBuffer.StartMask);

                        if (sourceBits != searchBytesBits)
                            continue;

                        sourceBits = (byte) (buffer[i + searchBuffer.SearchBytes.Length - 1]&
                                             searchBuffer.EndMask);
                        searchBytesBits = (byte) (searchBuffer.SearchBytes[searchBuffer.SearchBytes.Length - 1]&
                                                  searchBuffer.EndMask);
                        if (sourceBits != searchBytesBits)
                            continue;

                        var match = true;
                        for (var j = 1; j < searchBuffer.SearchBytes.Length - 1; j++)
                        {
                            sourceBits = buffer[i + j];
                            searchBytesBits = searchBuffer.SearchBytes[j];

                            if (sourceBits != searchBytesBits)
                            {
                                match = false;
                                break;
                            }
                        }

                        if (!match)
                            continue;

                        // The offset is the byte that holds the first bit, and the length is the
                        // encoded byte count; the reported text is the lowered-or-configured term,
                        // not bits read back.
                        var searchResult = new SearchResult(i, searchBuffer.SearchBytes.Length, _term);
                        searchResults.Add(searchResult);
                    }
                    else
                    {
                        // Decodes BitCount bits starting at bit i*8 + BitOffset in the chosen
                        // order, so the found text keeps the casing it has in the data.
                        var term = TextOperations.Read7Bit(buffer, i*8 + searchBuffer.BitOffset, searchBuffer.BitCount,
                            searchBuffer.Reversed);

                        if (term.ToLower() != _term)
                            continue;

                        var searchResult = new SearchResult(i, searchBuffer.SearchBytes.Length, term);
                        searchResults.Add(searchResult);
                    }
                }
            }
        }

        public int RequiredWindowLength
        {
            get { return _searchBytesMaxLength; }
        }
    }
}
