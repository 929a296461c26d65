using System;
using Data.Fields;
using Data.Memory;
using System.Text.RegularExpressions;
using Utils.Search;

namespace Data.Models
{
    /// <summary>
    /// One watch-list hit; disposing it clears the hit flag on whatever it was attached to.
    /// </summary>
    public class SearchMatch : IDisposable
    {
        #region Properties

        /// <summary>
        /// The name of the containing field, if it has one.
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// The string value of the searched field
        /// </summary>
        public string MatchString { get; set; }
        /// <summary>
        /// The containing field, if it was matched against
        /// </summary>
        public IField Field
        {
            get { return _field; }
            set { _field = value; }
        }
        /// <summary>
        /// Set to the index in a multifield, if applicable.
        /// </summary>
        public int MultiFieldIndex { get; set; }

        /// <summary>
        /// The saved source value of the token, if it has one
        /// </summary>
        public MemoryRange Source { get; set; }

        /// <summary>
        /// Whether the match is a whole word, rather than a substring
        /// </summary>
        public bool IsWholeWord { get; set; }

        /// <summary>
        /// Whether the match has different case
        /// </summary>

        public bool DifferentCase { get; set; }

        private IField _field;

        /// <summary>
        /// The data file field attached to the field, if applicable.
        /// </summary>
        public DataFileField DataFileField { get; set; }
        #endregion  // Properties

        #region Public methods
        /// <summary>
        /// Returns null when there is no hit or the hit is rejected by the term's options.
        /// </summary>
        public static SearchMatch SearchTerm(string value, SearchTerm searchTerm)
        {
            // A cheap case-insensitive substring check runs before any regex; an empty value or
            // blank search string never matches.
            if (!string.IsNullOrEmpty(value)
                && !string.IsNullOrWhiteSpace(searchTerm.SearchString)
                && value.IndexOf(searchTerm.SearchString, 0, StringComparison.OrdinalIgnoreCase) != -1)
            {
                // Escaped so characters like "." or "+" in the term are matched literally.
                var eSearchString = Regex.Escape(searchTerm.SearchString);
                // Whole word means no word character directly before or after: "cat" is whole in
                // "cat's" but not in "cats".
                var whole = @"(?<!\w)" + eSearchString + @"(?!\w)";
                var exact = Regex.Match(value, whole, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                var isExact = exact.Success;
                // True only when no occurrence matches the exact case anywhere: "Bob" in "bob BOB"
                // is different case, in "bob Bob" it is not.
                var differentCase = !Regex.Match(value, eSearchString, RegexOptions.Singleline).Success;

                // the match is rejected if it should be case-sensitive but the case differs,
                // or if only whole words are desired but the match is not a whole word
                var rejected = searchTerm.MatchCase && differentCase || searchTerm.WholeWord && !isExact;
                if (!rejected)
                {
                    // MultiFieldIndex -1 marks "not in a multifield"; Field, Source and
                    // DataFileField are left for the caller to fill.
                    return new SearchMatch { MultiFieldIndex = -1, MatchString = searchTerm.SearchString, IsWholeWord = isExact, DifferentCase = differentCase };
                }
            }
            return null;
        }
        #endregion

        #region IDispoable

        /// <summary>
        /// Only one flag is cleared: the data file field when set, otherwise the field.
        /// </summary>
        public void Dispose()
        {
            if (DataFileField != null)
                DataFileField.HasWatchListMatch = false;
            else if (_field != null)
                _field.HasWatchListMatch = false;
        }

        #endregion
    }
}
