/*
 * Turns a hex digit string into bytes during Init, then reports every exact occurrence of those
 * bytes in the search window, labelled with the configured hex string.
 */
using System.Globalization;
using WPFComponents.DataDisplay.Hex.Search.Configurations;
using Zalvetor.LegacyPlugins.Search.String;
using Utils.Algorithms;

namespace WPFComponents.DataDisplay.Hex.Search.Data.Providers
{
    [SearchProvider("Hex", "Bytes", Description = "SearchProviderDescriptionHexDecimalBytes")]
    class HexBytesSearchProvider : ISearchProvider
    {
        private byte[] _bytes;

        private BinaryStringSearch _search;

        [SearchConfigurationInstance]
        private HexBytesSearchConfiguration _hexBytesSearchConfiguration;

        public void Init()
        {
            var byteString = _hexBytesSearchConfiguration.Bytes;
            // Two hex digits make one byte, so "0A1B" gives 0x0A and 0x1B. byte.Parse throws on a
            // non-hex pair, and a string of odd length makes the last Substring call throw.
            _bytes = new byte[byteString.Length/2];

            for (var i = 0; i < byteString.Length; i = i + 2)
            {
                var parsedByte = byte.Parse(byteString.Substring(i, 2), NumberStyles.HexNumber);
                _bytes[i/2] = parsedByte;
            }
            
            _search = new BinaryStringSearch(_bytes);
        }

        public void Search(byte[] buffer, int length, int addtionalLength, int overlapLength,
            SearchResultCollection searchResults)
        {
            int currPos;

            foreach (var offset in _search.FindAll(buffer, 0, length + addtionalLength))
            {
                currPos = (int)offset;
                // The result text is the configured hex string as entered, not bytes read back
                // from the buffer.
                searchResults.Add(new SearchResult(currPos, _bytes.Length, _hexBytesSearchConfiguration.Bytes));
            }
        }

        public int RequiredWindowLength
        {
            get { return _bytes.Length; }
        }
    }
}
