using System.Linq;

namespace Utils.Algorithms
{
    /// <summary>
    /// Finds a text stored one byte per character, taking the ASCII letters A-Z and a-z as equal.
    /// </summary>
    public class CaseInsensitiveASCIISearch : BinaryStringSearch
    {
        public CaseInsensitiveASCIISearch(char[] term)
            : base(term.Select(c => (byte)c).ToArray())
        {
        }

        protected override byte Fold(byte b)
        {
            return b >= (byte)'A' && b <= (byte)'Z' ? (byte)(b + 32) : b;
        }
    }
}
