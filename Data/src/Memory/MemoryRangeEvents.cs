/*
 * An event signature raised with the MemoryRange that was used.
 */
namespace Data.Memory
{
    public delegate void MRUsedEventHandler(MemoryRange sender);
}
