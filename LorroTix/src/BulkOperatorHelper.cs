using System;
using System.Collections;
using LorroTix.Collections;

namespace LorroTix
{
    public static class BulkOperatorHelper
    {
        /// <summary>
        /// Opens a bulk operation on the collection if it is an IBulkOperator, and closes it when the
        /// returned object is disposed; for any other collection the returned object does nothing.
        /// Meant for a using block around a batch of edits.
        /// </summary>
        public static IDisposable BulkOperation(IEnumerable collection)
        {
            var bulkOperator = collection as IBulkOperator;
            if (bulkOperator == null)
            {
                return new BulkOperationScope(null);
            }

            bulkOperator.BeginBulkOperation();
            return new BulkOperationScope(bulkOperator);
        }

        private sealed class BulkOperationScope : IDisposable
        {
            private IBulkOperator _bulkOperator;

            public BulkOperationScope(IBulkOperator bulkOperator)
            {
                _bulkOperator = bulkOperator;
            }

            /// <summary>
            /// Ends the operation once, however often it is disposed.
            /// </summary>
            public void Dispose()
            {
                var bulkOperator = _bulkOperator;
                _bulkOperator = null;
                if (bulkOperator != null)
                {
                    bulkOperator.EndBulkOperation();
                }
            }
        }
    }
}
