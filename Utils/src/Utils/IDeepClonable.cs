using System.Collections.Generic;
using System.Linq;

namespace Utils
{
    /// <summary>
    /// An object that can copy itself together with everything it owns, so that the copy shares
    /// no mutable part with the original.
    /// </summary>
    public interface IDeepClonable<T>
    {
        T CloneDeep();
    }

    public static class DeepClonableExtensions
    {
        /// <summary>
        /// Deep copies of all items, in order; the result is a new list.
        /// </summary>
        public static List<T> CloneDeep<T>(this IEnumerable<T> items) where T : IDeepClonable<T>
        {
            return items.Select(item => item.CloneDeep()).ToList();
        }
    }
}
