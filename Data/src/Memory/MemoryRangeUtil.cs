namespace Data.Memory
{
    public static class MemoryRangeUtil
    {
        /// <summary>
        /// The range's name (see MemoryRange.GetName); an empty text for no range.
        /// </summary>
        public static string GetName(MemoryRange range)
        {
            return range == null ? string.Empty : range.GetName();
        }
    }
}
