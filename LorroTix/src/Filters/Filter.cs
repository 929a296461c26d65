namespace LorroTix.Filters
{
    /// <summary>
    /// Decides which items a view shows. A filter raises PropertyChanged when a change of its
    /// settings may change its answers, so views can filter again.
    /// </summary>
    public abstract class Filter : NotifyPropertyChangedBase
    {
        /// <summary>
        /// True keeps the item.
        /// </summary>
        public abstract bool PassesFilter(object item);
    }
}
