using Org.BouncyCastle.Math.EC.Rfc7748;

namespace Zalvetor.Common.Decryption
{
    /// <summary>
    /// X25519 scalar multiplication (RFC 7748) in curve25519-donna's calling form, handed on to
    /// BouncyCastle's implementation. All three buffers hold 32 bytes.
    /// </summary>
    internal static unsafe class Curve25519Donna
    {
        private const int KEY_SIZE = 32;

        public static int curve25519_donna(byte* mypublic, byte* secret, byte* basepoint)
        {
            byte[] k = new byte[KEY_SIZE];
            byte[] u = new byte[KEY_SIZE];
            byte[] r = new byte[KEY_SIZE];

            for (int i = 0; i < KEY_SIZE; i++)
            {
                k[i] = secret[i];
                u[i] = basepoint[i];
            }

            X25519.ScalarMult(k, 0, u, 0, r, 0);

            for (int i = 0; i < KEY_SIZE; i++)
            {
                mypublic[i] = r[i];
            }

            return 0;
        }
    }
}
