namespace LorroTix.Collections
{
    /// <summary>
    /// A collection that can hold back its change notifications while a batch of edits runs and
    /// report the batch as one change at the end. Begin and End calls nest.
    /// </summary>
    public interface IBulkOperator
    {
        void BeginBulkOperation();

        void EndBulkOperation();
    }
}
