/*
 * Adds a ForEach extension that runs an action on each element of any sequence, quietly skipping a
 * null sequence.
 */
using System;
using System.Collections.Generic;

namespace Presentation.ModelViewers
{
    public static class IEnumerableExtension
    {
        public static void ForEach<T>(this IEnumerable<T> lst, Action<T> action)
        {
            if (lst != null)
            {
                foreach (T item in lst)
                {
                    action(item);
                }
            }
        }
    }
}
