/*
 * Applies a keyed byte stream cipher. Setting EncryptionKey builds a 256-entry permutation box
 * from the key and seeds the _mt state array from one key byte. Encrypt then XORs each input byte
 * with a byte taken from a working copy of that box, a value from GenerateY and a fixed mask. Each
 * call starts from the same box and state, and XOR undoes itself, so Decrypt just runs Encrypt
 * again.
 */
namespace Logic.Services.FileEncryption
{
    public class FileDecipher
    {
        readonly byte[] _box = new byte[256];

        /// <summary>
        /// Encrypt/decrypt the data.
        /// </summary>
        public byte[] Encrypt(byte[] data)
        {
            byte i = 0;
            byte j = 0;
            // An empty input gives an empty array; a null input throws on data.Length.
            var encrypted = new byte[data.Length];
            byte[] box = new byte[256];
            // Work on a copy so the swaps below leave the keyed box unchanged for the next call.
            _box.CopyTo(box, 0);
            // GenerateY rewrites _mt in place, so this snapshot is copied back after the loop;
            // every call then starts from the same state.
            var mt = (uint[])_mt.Clone();
            for (long cnt = 0; cnt < data.Length; cnt++)
            {
                i = (byte)((i + 1) % 256);
                j = (byte)((j + box[i]) % 256);
                var byteSwap = box[i];
                box[i] = box[j];
                box[j] = byteSwap;

                var c = data[cnt];
                var k = box[(box[i] + box[j] + 100) % 256];
                var y = GenerateY(cnt);

                // The cast keeps only the low byte, so only the low byte of y matters; applying
                // the same stream twice returns the input, since x ^ s ^ s = x.
                encrypted[cnt] = (byte)(c ^ k ^ y ^ 0x55);
            }
            mt.CopyTo(_mt, 0);
            return encrypted;
        }

        /// <summary>
        /// Encrypt/decrypt the data.
        /// </summary>
        public byte[] Decrypt(byte[] data)
        {
            // Running Encrypt again restores the input, provided the key is the same.
            return Encrypt(data);
        }

        byte[] _encryptionKey;


        public byte[] EncryptionKey
        {
            get { return _encryptionKey; }
            set
            {
                // The check compares references, so assigning the same array again skips the
                // rebuild even if its bytes were changed.
                if (_encryptionKey != value)
                {
                    _encryptionKey = value;

                    for (long i = 0; i < 256; i++) _box[i] = (byte)i;

                    var j = 0;
                    // The key needs at least two bytes: i % len fails on an empty key, and byte 1
                    // seeds the state below.
                    var len = _encryptionKey.Length;
                    for (var i = 0; i < 256; i++)
                    {
                        j = (j + _box[i] + _encryptionKey[i % len]) % 256;
                        var tmp = _box[i];
                        _box[i] = _box[j];
                        _box[j] = tmp;
                    }

                    // Each state entry is truncated to a byte. For example, key[1] = 3 gives
                    // _mt[0] = 3 and _mt[1] = low byte of 69069 * 3 = 207207, which is 103.
                    _mt[0] = (byte)(_encryptionKey[1] & 0xff); /* Initial seed. */
                    for (var k = 1; k < N; k++)
                        _mt[k] = (byte)((69069 * _mt[k - 1]) & 0xffffffff);
                }
            }
        }


        #region Magical function to obtain a random key (/mysterious/ this is a good name for something that's not mersenne twister!)

        public const int KEY_SIZE = 16;
        const int BOX_SIZE = 0x100;
        const int N = 0x270; /* Period parameter */
        const int M = 397;
        const uint MATRIX_A = 0x9908b0dfU; /* constant vector a */
        const uint UPPER_MASK = 0x80000000U; /* most significant w-r bits */
        const uint LOWER_MASK = 0x7fffffffU; /* least significant r bits */
        const uint TEMPERING_MASK_B = 0x9d2c5680U;
        const uint TEMPERING_MASK_C = 0xefc60000U;

        static readonly uint[] _mag01 = { 0x0U, MATRIX_A };

        static uint TEMPERING_SHIFT_U(uint y) { return (y >> 11); }
        static uint TEMPERING_SHIFT_S(uint y) { return (y << 7); }
        static uint TEMPERING_SHIFT_T(uint y) { return (y << 15); }
        static uint TEMPERING_SHIFT_L(uint y) { return (y >> 18); }

        #endregion

        /// <summary>
        ///  generates a random number from something that we best not mention
        /// </summary>
        /// <param name="mti">the index of the function. starts at 0, ends at SOME number. RND number??? :)</param>
        /// <returns></returns>
        uint GenerateY(long mti)
        {
            uint y;
            // Once the index reaches N, the state is regenerated in place and the read starts
            // again at slot 0.
            if (mti >= N)
            {
                short kk;
                for (kk = 0; kk < N - M; kk++)
                {
                    y = (uint)((_mt[kk] & UPPER_MASK) | (_mt[kk + 1] & LOWER_MASK));
                    _mt[kk] = (byte)(_mt[kk + M] ^ (y >> 1) ^ _mag01[y & 0x1]);
                }
                for (; kk < N - 1; kk++)
                {
                    y = (uint)((_mt[kk] & UPPER_MASK) | (_mt[kk + 1] & LOWER_MASK));
                    _mt[kk] = (byte)(_mt[kk + (M - N)] ^ (y >> 1) ^ _mag01[y & 0x1]);
                }
                y = (uint)((_mt[N - 1] & UPPER_MASK) | (_mt[0] & LOWER_MASK));
                _mt[N - 1] = (byte)(_mt[M - 1] ^ (y >> 1) ^ _mag01[y & 0x1]);

                mti = 0;
            }

            y = _mt[mti++];
            y ^= TEMPERING_SHIFT_U(y);
            y ^= (byte)(TEMPERING_SHIFT_S(y) & TEMPERING_MASK_B);
            y ^= (byte)(TEMPERING_SHIFT_T(y) & TEMPERING_MASK_C);
            y ^= TEMPERING_SHIFT_L(y);

            return y;
        }
        uint[] _mt = new uint[N]; /* the array for the state vector  */
    }
}
