namespace LorroTix.Filters
{
    /// <summary>
    /// Something whose items can be narrowed by a Filter.
    /// </summary>
    public interface IFilterable
    {
        /// <summary>
        /// The filter in force, or null.
        /// </summary>
        Filter Filter { get; }

        /// <summary>
        /// True while a filter is in force.
        /// </summary>
        bool IsFiltered { get; }

        void ApplyFilter(Filter filter);

        void ClearFilter();
    }
}
