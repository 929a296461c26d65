/*
 * Runs a .NET regular expression over the search window by widening each byte to one char, so
 * match indexes and lengths equal byte offsets and byte counts. The pattern and options come from
 * the constructor and are compiled in Init, which must run before Search.
 */
using System;
using System.Text.RegularExpressions;
using Zalvetor.LegacyPlugins.Search.String;

namespace WPFComponents.DataDisplay.Hex.Search.Regex.Providers
{
    [SearchProvider("Regular expression", "Bytes", Description = "SearchProviderDescriptionRegularExpression")]
    class RegexSearchProvider : ISearchProvider
    {
        private readonly string _regexString;

        private readonly int _resultMaxLength;

        private readonly bool _ignoreCase;

        private readonly bool _singleLine;

        private System.Text.RegularExpressions.Regex _regex;

        public RegexSearchProvider(string regex, int resultMaxLength, bool ignoreCase, bool singleLine)
        {
            _regexString = regex;
            _resultMaxLength = resultMaxLength;

            _ignoreCase = ignoreCase;
            _singleLine = singleLine;
        }

        public void Init()
        {
            var options = RegexOptions.Compiled;
            if (_ignoreCase)
                options |= RegexOptions.IgnoreCase;
            if (_singleLine)
                options |= RegexOptions.Singleline;

            _regex = new System.Text.RegularExpressions.Regex(_regexString, options);
        }

        public void Search(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults)
        {
            var finalLength = length + addtionalLength;

            var buf = new char[finalLength];
            // Array.Copy widens each byte to a char with the same value, 0 to 255, giving one char
            // per buffer byte.
            Array.Copy(buffer, 0, buf, 0, finalLength);

            var string_ = new string(buf);

            foreach (Match match in _regex.Matches(string_))
            {
                // Skips matches that start in the additional bytes and matches longer than the
                // maximum. RequiredWindowLength is that maximum, so an allowed match that starts
                // in the searched part fits inside the caller's buffer.
                if (match.Index >= length || match.Length > _resultMaxLength)
                    continue;

                var searchResult = new SearchResult(match.Index, match.Length, match.Value);
                searchResults.Add(searchResult);
            }
        }

        public int RequiredWindowLength
        {
            get { return _resultMaxLength; }
        }
    }
}
