using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Zalvetor.Common.Decryption
{
    public static class Cryptography
    {
        #region Constants and Fields

        private static readonly byte[] AES_WRAP_MAGIC = new byte[]
        {
            0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6
        };

        private const int AES_WRAP_SIZE = 8;
        private const int AES_KEY_SIZE = 32;
        private const int AES_WRAPPED_KEY_SIZE = 40;
        private const int AES_KEY_SIZE_BITS = AES_KEY_SIZE * 8;
        private const int AES_BLOCK_SIZE = 16;
        private const int AES_BLOCK_SIZE_BITS = AES_BLOCK_SIZE * 8;

        #endregion

        #region Properties

        public static int AESWrapSize
        {
            get { return AES_WRAP_SIZE; }
        }

        public static int AESKeySize
        {
            get { return AES_KEY_SIZE; }
        }

        public static int AESWrappedKeySize
        {
            get { return AES_WRAPPED_KEY_SIZE; }
        }

        public static int AESKeySizeBits
        {
            get { return AES_KEY_SIZE_BITS; }
        }

        public static int AESBlockSize
        {
            get { return AES_BLOCK_SIZE; }
        }

        public static int AESBlockSizeBits
        {
            get { return AES_BLOCK_SIZE_BITS; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Result is as long as the shorter input; extra bytes of the longer one are dropped.
        /// </summary>
        private static byte[] XorBytes(byte[] ba1, byte[] ba2)
        {
            int length = Math.Min(ba1.Length, ba2.Length);

            byte[] ba = new byte[length];
            for (int i = 0; i < length; i++)
            {
                ba[i] = (byte)(ba1[i] ^ ba2[i]);
            }

            return ba;
        }

        /// <summary>
        /// Keeps only the low byte of each char; this is no text encoding, just a lossless mapping
        /// for chars 0-255.
        /// </summary>
        private static byte[] ToByteArray(string source)
        {
            List<byte> byteList = new List<byte>(source.Length);

            foreach (char c in source)
            {
                byteList.Add((byte)c);
            }

            return byteList.ToArray();
        }

        /// <summary>
        /// Reverse of ToByteArray: each byte becomes the char with the same code, so the pair
        /// round-trips.
        /// </summary>
        private static string ToString(byte[] bytes)
        {
            List<char> charList = new List<char>(bytes.Length);

            foreach (byte b in bytes)
            {
                charList.Add((char)b);
            }

            return new String(charList.ToArray());
        }

        /// <summary>
        /// Output is SHA-256 over 0x00000001 || X25519(mySecret, hisPublicKey) || hisPublicKey ||
        /// X25519(mySecret, 9), so always 32 bytes. Both inputs must hold at least 32 bytes.
        /// </summary>
        public static byte[] AESAsymmetricKeyUnwrap(byte[] mySecret, byte[] hisPublicKey)
        {
            byte[] sharedKey = new byte[AES_KEY_SIZE];
            byte[] privateKey = new byte[AES_KEY_SIZE];
            byte[] basePoint =
            {
                (byte) (0x09), (byte) (0x00), (byte) (0x00), (byte) (0x00),
                (byte) (0x00), (byte) (0x00), (byte) (0x00), (byte) (0x00),
                (byte) (0x00), (byte) (0x00), (byte) (0x00), (byte) (0x00),
                (byte) (0x00), (byte) (0x00), (byte) (0x00), (byte) (0x00),
                (byte) (0x00), (byte) (0x00), (byte) (0x00), (byte) (0x00),
                (byte) (0x00), (byte) (0x00), (byte) (0x00), (byte) (0x00),
                (byte) (0x00), (byte) (0x00), (byte) (0x00), (byte) (0x00),
                (byte) (0x00), (byte) (0x00), (byte) (0x00), (byte) (0x00)
            };
            // Big-endian counter 1, placed first in the hash input.
            byte[] seed =
            {
                (byte) (0x00), (byte) (0x00), (byte) (0x00), (byte) (0x01)
            };

            unsafe
            {
                fixed (byte* mySecretPtr = mySecret, hisPublicKeyPtr = hisPublicKey,
                    sharedKeyPtr = sharedKey, basePointPtr = basePoint, privateKeyPtr = privateKey)
                {
                    // Multiplying by the base point gives this side's own public key, which is
                    // hashed in as well.
                    Curve25519Donna.curve25519_donna(sharedKeyPtr, mySecretPtr, basePointPtr);
                    Curve25519Donna.curve25519_donna(privateKeyPtr, mySecretPtr, hisPublicKeyPtr);
                }
            }

            // Do SHA of the result.
            byte[] shaSeed = new byte[seed.Length + 96];
            Buffer.BlockCopy(seed, 0, shaSeed, 0, seed.Length);
            // Hash input order is fixed at seed(4) + shared(32) + peer public(32) + own public(32)
            // = 100 bytes; reordering yields a different key.
            Buffer.BlockCopy(privateKey, 0, shaSeed, seed.Length, AES_KEY_SIZE);
            Buffer.BlockCopy(hisPublicKey, 0, shaSeed, seed.Length + AES_KEY_SIZE, AES_KEY_SIZE);
            Buffer.BlockCopy(sharedKey, 0, shaSeed, seed.Length + 64, AES_KEY_SIZE);

            using (SHA256 sha = SHA256.Create())
            {
                byte[] backupkey = sha.ComputeHash(shaSeed);

                return backupkey;
            }
        }

        /// <summary>
        /// Input is (n+1) 8-byte semiblocks; a 40-byte wrapped key gives n = 4 and a 32-byte
        /// result. kek must be a valid AES key for the chosen size.
        /// </summary>
        public static byte[] AESKeyUnwrap(byte[] cipher, byte[] kek)
        {
            // C# implementation of the NIST AES key unwrap algorithm.
            if (cipher.Length < 24)
            {
                throw new InputError();
            }

            // Checked before n is computed, so a partial semiblock never gets through.
            if ((cipher.Length % 8) != 0)
            {
                throw new InputError();
            }

            int n = (cipher.Length / 8) - 1;

            // 2) Initialize the variables:
            //a) Set A = C[0] (the first semiblock of C)
            byte[] A = new byte[8];
            Array.Copy(cipher, 0, A, 0, 8);

            // b) For i = 1 to n, set R[i-1] = C[i]  (i.e., R is a byte array matching just the length of our cipher block)
            byte[] R = new byte[n*8];

            int i;
            // Only C[1..n] go into R; C[0] is the starting check value A.
            for (i = 1; i < n + 1; i++)
            {

                Array.Copy(cipher, i*8, R, (i - 1)*8, 8);
            }

            // 3) Compute intermediate values:
            // For j = 5 to 0, do
            //  For i = n to 1 (in reverse), do:
            //  a) compute hex(ci) (i.e., t) (as defined above)
            //  b) A xor hex(ci) (XOR A with [t])
            //  c) AES Decrypt the concatenation of 64-bit step input (A xor t) || R[i] with real key (K)
            //  d) Set A to be the leftmost 64 bits of B, and R[i] to be the rightmost 64 bits of B

            // Loop variables: For all j and i
            // j = {5..0}
            // i = {n..1}

            // Set up the CSP for AES ECB with no padding, which is done one
            // block at a time.

            byte[] nullIV = new byte[16];
            for (i = 0; i < nullIV.Length; i++)
            {
                nullIV[i] = 0;
            }
            // Decrypting one 16-byte block at a time in ECB mode with no padding is the raw AES
            // block function the algorithm needs; the IV is ignored in ECB.
            AesCryptoServiceProvider csp = new AesCryptoServiceProvider();

            csp.KeySize = AESKeySizeBits;
            csp.Mode = CipherMode.ECB;
            csp.Padding = PaddingMode.None;

            ICryptoTransform d = csp.CreateDecryptor(kek, nullIV);
            int j;
            for (j = 5; j > -1; j--)
            {
                // i is zero-based here, so t below adds 1 to match the one-based counter n*j + i.
                for (i = n - 1; i > -1; i--) // Reverse order
                {
                    // a) Compute hex(ci): write total n*j+i as int64, then as 8-byte array
                    byte[] t = BitConverter.GetBytes((UInt64) (n*j) + (UInt64) i + 1);

                    // BitConverter gives machine order, little-endian on common hardware; the
                    // algorithm needs t big-endian.
                    Array.Reverse(t); // big-endian order

                    // b) A xor hex(ci)
                    byte[] AA = XorBytes(A, t);

                    // c) (A ^ ci) || R[i], where || is concatenation.
                    byte[] AR = new byte[AESBlockSize];
                    Array.Copy(AA, 0, AR, 0, AA.Length);
                    // R[i] is read and written back in the same slot, so the steps run in place.
                    Array.Copy(R, i*8, AR, 8, 8);

                    // AES Decrypt with key K
                    byte[] outblock = d.TransformFinalBlock(AR, 0, AESBlockSize);

                    // d) Sets A to be left 64 Bits of B and R[i] to be right 64 Bits of B
                    Array.Copy(outblock, 0, A, 0, 8);
                    Array.Copy(outblock, 8, R, i*8, 8);
                }
            }

            // 4) Output Results
            if (!A.SequenceEqual(AES_WRAP_MAGIC))
            {
                throw new CipherKeyError();
            }
            return R;
        }

        /// <summary>
        /// Strings are mapped one char to one byte, so every char must be below 256 or its high
        /// bits are lost.
        /// </summary>
        public static string AESKeyUnwrap(string cipher, string kek)
        {
            return ToString(AESKeyUnwrap(ToByteArray(cipher), ToByteArray(kek)));
        }

        public static ICryptoTransform CreateAESEncryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
        {
            AesCryptoServiceProvider csp = new AesCryptoServiceProvider
            {
                KeySize = AES_KEY_SIZE_BITS,
                Mode = mode,
                Padding = padding
            };

            return csp.CreateEncryptor(key, iv);
        }

        public static ICryptoTransform CreateAESEncryptor(string key, string iv, CipherMode mode, PaddingMode padding)
        {
            return CreateAESEncryptor(ToByteArray(key), ToByteArray(iv), mode, padding);
        }

        public static ICryptoTransform CreateAESDecryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
        {
            AesCryptoServiceProvider csp = new AesCryptoServiceProvider
            {
                KeySize = AES_KEY_SIZE_BITS,
                Mode = mode,
                Padding = padding
            };

            return csp.CreateDecryptor(key, iv);
        }

        public static ICryptoTransform CreateAESDecryptor(string key, string iv, CipherMode mode, PaddingMode padding)
        {
            return CreateAESDecryptor(ToByteArray(key), ToByteArray(iv), mode, padding);
        }

        /// <summary>
        /// Only the first 16 bytes of input are transformed; shorter input throws from the
        /// transform.
        /// </summary>
        public static byte[] AESTransformBlock(ICryptoTransform cryptoTransform, byte[] input)
        {
            return cryptoTransform.TransformFinalBlock(input, 0, AES_BLOCK_SIZE);
        }

        public static string AESTransformBlock(ICryptoTransform cryptoTransform, string input)
        {
            return ToString(AESTransformBlock(cryptoTransform, ToByteArray(input)));
        }

        /// <summary>
        /// FlushFinalBlock applies padding on encrypt or strips it on decrypt, so the result length
        /// can differ from the input.
        /// </summary>
        public static byte[] AESTransformStream(ICryptoTransform cryptoTransform, byte[] input)
        {
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);

            cryptoStream.Write(input, 0, input.Length);
            cryptoStream.Flush();
            cryptoStream.FlushFinalBlock();

            return memoryStream.ToArray();
        }

        public static string AESTransformStream(ICryptoTransform cryptoTransform, string input)
        {
            return ToString(AESTransformStream(cryptoTransform, ToByteArray(input)));
        }

        /// <summary>
        /// iterCount and keyLen go straight to Rfc2898DeriveBytes, which uses HMAC-SHA1 and rejects
        /// non-positive values.
        /// </summary>
        public static byte[] PBKDF2HMACSHA1(byte[] password, byte[] salt, int iterCount, int keyLen)
        {
            Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, salt, iterCount);
            return key.GetBytes(keyLen);
        }

        #endregion
    }
}
