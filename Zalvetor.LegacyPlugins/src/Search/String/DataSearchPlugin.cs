namespace Zalvetor.LegacyPlugins.Search.String
{
    /// <summary>
    /// Base of the search plugins: Init sets RequiredWindowLength and Search hands each window to
    /// SearchInternal.
    /// </summary>
    public abstract class DataSearchPlugin : ISearchProvider
    {
        public abstract void Init();

        public int RequiredWindowLength { get; protected set; }

        public void Search(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults)
        {
            SearchInternal(buffer, length, addtionalLength, overlapLength, searchResults);
        }

        public abstract void SearchInternal(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults);
    }
}
