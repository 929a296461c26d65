namespace Components.Collection {
    /// <summary>
    /// Operations' parent for batched experiences. I.e. Any intermediate
    /// state shouldn't be notified after each element.
    /// </summary>
    interface IBulkOperator {
        /// <summary>
        /// Prepare for a bulk operation (without event firing)
        /// </summary>
        void BeginBulkOperation();
        /// <summary>
        /// Finish bulk operation and fire the change event
        /// </summary>
        void EndBulkOperation();
    }
}
