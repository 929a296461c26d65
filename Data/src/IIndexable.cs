using System;

namespace Data
{
    /// <summary>
    /// Supports an index for sorting and display purposes.
    /// </summary>
    public interface IIndexable
    {
        /// <summary>
        /// Position used for sorting and display.
        /// </summary>
        Int32 Index { get; set; }
    }
}
