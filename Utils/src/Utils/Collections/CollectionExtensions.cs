using System;
using System.Collections.Generic;
using System.Linq;

namespace Utils.Collections
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Removes every item that matches; returns how many were removed.
        /// </summary>
        public static int RemoveWhere<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            var matches = collection.Where(predicate).ToList();
            foreach (var item in matches)
                collection.Remove(item);
            return matches.Count;
        }

        /// <summary>
        /// All descendants of root, depth first, each before its own children; root itself is not
        /// included.
        /// </summary>
        public static IEnumerable<T> FlattenHierarchy<T>(this T root, Func<T, IEnumerable<T>> children)
        {
            var rootChildren = children(root);
            if (rootChildren == null)
                yield break;

            var pending = new Stack<IEnumerator<T>>();
            pending.Push(rootChildren.GetEnumerator());
            while (pending.Count > 0)
            {
                var current = pending.Peek();
                if (!current.MoveNext())
                {
                    pending.Pop().Dispose();
                    continue;
                }

                yield return current.Current;
                var grandChildren = children(current.Current);
                if (grandChildren != null)
                    pending.Push(grandChildren.GetEnumerator());
            }
        }
    }
}
