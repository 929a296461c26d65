/*
 * Finds a fixed text term stored at one byte per character. Init picks the matcher from the
 * configuration: an exact byte search when case-sensitive, and a case-insensitive ASCII search
 * otherwise. Search reports each hit as its offset, the term length and the text read back from
 * the buffer.
 */
using System.Text;
using WPFComponents.DataDisplay.Hex.Search.Configurations;
using Zalvetor.LegacyPlugins.Search.String;
using Utils.Algorithms;
using Utils.Data;

namespace WPFComponents.DataDisplay.Hex.Search.Data.Providers
{
    [SearchProvider("ASCII", "Strings", Description = "SearchProviderDescription1BytePerCharacter")]
    class ASCIIStringSearchProvider : ISearchProvider
    {
        private char[] _term;

        private bool _caseSensitive;

        private SearchAlgorithm _search;

        [SearchConfigurationInstance]
        private AsciiStringSearchConfiguration _stringSearchConfiguration;

        /// <summary>
        /// Init must run before Search or RequiredWindowLength, because both use _term and _search,
        /// which are set only here.
        /// </summary>
        public void Init()
        {
             _caseSensitive = _stringSearchConfiguration.CaseSensitive;
            _term = _stringSearchConfiguration.Term.ToCharArray();

            if (_caseSensitive)
                _search = new BinaryStringSearch(Encoding.ASCII.GetBytes(_term));
            else
                _search = new CaseInsensitiveASCIISearch(_term);
        }

        public void Search(byte[] buffer, int length, int addtionalLength, int overlapLength,
            SearchResultCollection searchResults)
        {
            int currPos;
            string resultString;

            // Scans the whole window, including the additional bytes, so a hit near the block end
            // can still match in full; the caller drops hits that start beyond length.
            foreach (var offset in _search.FindAll(buffer, 0, length + addtionalLength))
            {
                currPos = (int)offset;
                // The text is read from the buffer, so a case-insensitive hit keeps the casing
                // found in the data rather than the casing of the term.
                resultString = TextOperations.ReadString(buffer, currPos, _term.Length, TextEncoding.ASCII);
                searchResults.Add(new SearchResult(currPos, _term.Length, resultString));
            }
        }

        public int RequiredWindowLength
        {
            get { return _term.Length; }
        }
    }
}
