using System.Text;

namespace Data.EntityKey
{
    /// <summary>
    /// MurmurHash2, 32-bit. Entity keys hash their key strings with it, so a text always gives
    /// the same number, in every run and on every machine.
    /// </summary>
    public class MurmurHash2 : ISeededHashAlgorithm
    {
        private const uint DefaultSeed = 0xc58f1a7b;
        private const uint M = 0x5bd1e995;
        private const int R = 24;

        /// <summary>
        /// Hashes the UTF-8 bytes of the text; null hashes like an empty text.
        /// </summary>
        public static uint GetHashCode(string text)
        {
            return new MurmurHash2().Hash(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        public uint Hash(byte[] data)
        {
            return Hash(data, DefaultSeed);
        }

        public uint Hash(byte[] data, uint seed)
        {
            int length = data.Length;
            uint h = seed ^ (uint)length;
            int index = 0;

            while (length >= 4)
            {
                uint k = (uint)(data[index] | data[index + 1] << 8 | data[index + 2] << 16 | data[index + 3] << 24);
                k *= M;
                k ^= k >> R;
                k *= M;

                h *= M;
                h ^= k;

                index += 4;
                length -= 4;
            }

            switch (length)
            {
                case 3:
                    h ^= (uint)(data[index] | data[index + 1] << 8);
                    h ^= (uint)data[index + 2] << 16;
                    h *= M;
                    break;
                case 2:
                    h ^= (uint)(data[index] | data[index + 1] << 8);
                    h *= M;
                    break;
                case 1:
                    h ^= data[index];
                    h *= M;
                    break;
            }

            h ^= h >> 13;
            h *= M;
            h ^= h >> 15;

            return h;
        }
    }
}
