namespace Utils.Search
{
    /// <summary>
    /// Text to look for, and whether a match must have the same letter case and must be a whole
    /// word. Two terms are equal when all three agree.
    /// </summary>
    public class SearchTerm
    {
        public SearchTerm(string searchString, bool matchCase = false, bool wholeWord = false)
        {
            SearchString = searchString;
            MatchCase = matchCase;
            WholeWord = wholeWord;
        }

        public string SearchString { get; private set; }

        public bool MatchCase { get; private set; }

        public bool WholeWord { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as SearchTerm;
            return other != null && other.SearchString == SearchString && other.MatchCase == MatchCase && other.WholeWord == WholeWord;
        }

        public override int GetHashCode()
        {
            return ((SearchString ?? string.Empty).GetHashCode() * 4) ^ (MatchCase ? 2 : 0) ^ (WholeWord ? 1 : 0);
        }

        public override string ToString()
        {
            return SearchString;
        }
    }
}
