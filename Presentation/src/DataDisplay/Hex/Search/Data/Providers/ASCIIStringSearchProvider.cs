/*
 * Finds each place a configured ASCII term occurs in a byte buffer and adds it as a search result.
 * Init must run before Search or RequiredWindowLength: it copies the term and case flag from the
 * injected configuration and picks a byte-exact matcher when case matters, and a case-insensitive
 * one otherwise. Each hit's text is read back from the buffer, so a case-insensitive match records
 * the bytes as they were found.
 */
using Zalvetor.LegacyPlugins.Search.String;
using System.Text;
using Presentation.DataDisplay.Hex.Search.Configurations;
using Utils.Algorithms;
using Utils.Data;

namespace Presentation.DataDisplay.Hex.Search.Data.Providers
{
    [SearchProvider("ASCII", "Strings", Description = "SearchProviderDescription1BytePerCharacter")]
    internal class ASCIIStringSearchProvider : ISearchProvider
    {
        private char[] _term;
        private bool _caseSensitive;
        private SearchAlgorithm _search;

        [SearchConfigurationInstance]
        AsciiStringSearchConfiguration _stringSearchConfiguration;
              
        public void Init()
        {            
            _caseSensitive = _stringSearchConfiguration.CaseSensitive;
            _term = _stringSearchConfiguration.Term.ToCharArray();

            if (_caseSensitive)
            {
                _search = new BinaryStringSearch(Encoding.ASCII.GetBytes(_term));
            }
            else
            {
                _search = new CaseInsensitiveASCIISearch(_term);
            }
        }

        public void Search(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults)
        {
            // Scans length plus addtionalLength bytes from offset 0, so matches that run into the
            // extra tail are found too.
            foreach (long location in _search.FindAll(buffer, 0, length + addtionalLength))
            {
                //if we found the term
                int localLocation = (int)location;
                // read the actuall value
                string val = TextOperations.ReadString(buffer, localLocation, _term.Length, TextEncoding.ASCII);
                searchResults.Add(new SearchResult(localLocation, _term.Length, val));
            }
        }

        public int RequiredWindowLength
        {
            get { return _term.Length; }
        }
    }
}
