namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// A search field that tests values of one type; the grid passes each row's value to Filter.
    /// </summary>
    public abstract class SearchField<T> : SearchField
    {
        protected SearchField(int index, string name, string title)
            : base(index, name, title)
        {
        }

        public abstract bool Filter(T value);
    }
}
