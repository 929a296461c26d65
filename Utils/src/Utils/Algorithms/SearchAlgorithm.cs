using System.Collections.Generic;

namespace Utils.Algorithms
{
    /// <summary>
    /// Finds a fixed pattern in a byte buffer.
    /// </summary>
    public abstract class SearchAlgorithm
    {
        /// <summary>
        /// Offsets (from the start of buffer) of every match that lies wholly inside
        /// [offset, offset + length), in increasing order; matches may overlap.
        /// </summary>
        public abstract IEnumerable<long> FindAll(byte[] buffer, int offset, int length);
    }
}
