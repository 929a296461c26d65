/*
 * Returns batch outputs, each tagged with the request id of the input it answers, in a read-only
 * list.
 */
using System;
using System.Collections.Generic;

namespace Common.Translation
{
    public class MultiRequestResult<T>
    {
        public MultiRequestResult(IList<ItemWithRequestId<T>> results)
        {
            if (results == null)
            {
                throw new ArgumentNullException("results");
            }

            // ReadOnlyCollection wraps the given list rather than copying it, so later changes to
            // that list show through Results.
            Results = new System.Collections.ObjectModel.ReadOnlyCollection<ItemWithRequestId<T>>(results);
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<ItemWithRequestId<T>> Results
        {
            get;
            private set;
        }
    }

    public class ItemWithRequestId<T>
    {
        /// <summary>
        /// The request id may be null, but the item may not. When T is a value type, the null check
        /// can never fire.
        /// </summary>
        public ItemWithRequestId(object requestId, T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            RequestId = requestId;
            Item = item;
        }

        public object RequestId
        {
            get;
            private set;
        }

        public T Item
        {
            get;
            private set;
        }
    }
}
