/*
 * Adds a pattern, a maximum result length, and case and single-line flags to the common search
 * parameters.
 */
namespace WPFComponents.DataDisplay.Hex.Search.Regex
{
    class RegexSearchParameters : SearchParameters
    {
        public string RegexString { get; set; }
        public int MaxResultLength { get; set; }
        public bool IgnoreCase { get; set; }
        public bool SingleLine { get; set; }
    }
}
