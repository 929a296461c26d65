using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using Zalvetor.Common.Decryption;

namespace Zalvetor.Common.Decryption.Tests
{
    public class CryptographyTests
    {
        private static byte[] Hex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        // RFC 3394, 4.6: 256 bits of key data wrapped with a 256-bit KEK.
        private static readonly byte[] Kek = Hex("000102030405060708090A0B0C0D0E0F101112131415161718191A1B1C1D1E1F");
        private static readonly byte[] Wrapped = Hex("28C9F404C4B810F4CBCCB35CFB87F8263F5786E2D80ED326CBC7F0E71A99F43BFB988B9B7A02DD21");

        [Fact]
        public void AESKeyUnwrap_RecoversTheRfc3394KeyData()
        {
            Assert.Equal(Hex("00112233445566778899AABBCCDDEEFF000102030405060708090A0B0C0D0E0F"), Cryptography.AESKeyUnwrap(Wrapped, Kek));
        }

        [Fact]
        public void AESKeyUnwrap_RejectsWrongKeyAndMalformedInput()
        {
            byte[] otherKek = (byte[])Kek.Clone();
            otherKek[0] ^= 1;
            Assert.Throws<CipherKeyError>(() => Cryptography.AESKeyUnwrap(Wrapped, otherKek));
            Assert.Throws<InputError>(() => Cryptography.AESKeyUnwrap(new byte[16], Kek));
            Assert.Throws<InputError>(() => Cryptography.AESKeyUnwrap(new byte[27], Kek));
        }

        [Fact]
        public void AESAsymmetricKeyUnwrap_HashesTheX25519SharedSecretOfRfc7748()
        {
            byte[] alicePrivate = Hex("77076d0a7318a57d3c16c17251b26645df4c2f87ebc0992ab177fba51db92c2a");
            byte[] alicePublic = Hex("8520f0098930a754748b7ddcb43ef75a0dbf3a0d26381af4eba4a98eaa9b4e6a");
            byte[] bobPrivate = Hex("5dab087e624a8a4b79e17f8b83800ee66f3bb1292618b6fd1c2f8b27ff88e0eb");
            byte[] bobPublic = Hex("de9edb7d7b7dc1b4d35b61c2ece435373f8343c85b78674dadfc7e146f882b4f");
            byte[] shared = Hex("4a5d9d5ba4ce2de1728e3bf480350f25e07e21c947d19e3376f09b3c1e161742");

            using (SHA256 sha = SHA256.Create())
            {
                byte[] aliceSide = sha.ComputeHash(new byte[] { 0, 0, 0, 1 }.Concat(shared).Concat(bobPublic).Concat(alicePublic).ToArray());
                byte[] bobSide = sha.ComputeHash(new byte[] { 0, 0, 0, 1 }.Concat(shared).Concat(alicePublic).Concat(bobPublic).ToArray());

                Assert.Equal(aliceSide, Cryptography.AESAsymmetricKeyUnwrap(alicePrivate, bobPublic));
                Assert.Equal(bobSide, Cryptography.AESAsymmetricKeyUnwrap(bobPrivate, alicePublic));
            }
        }

        [Fact]
        public void PBKDF2HMACSHA1_MatchesRfc6070()
        {
            byte[] key = Cryptography.PBKDF2HMACSHA1(Encoding.ASCII.GetBytes("passwordPASSWORDpassword"),
                Encoding.ASCII.GetBytes("saltSALTsaltSALTsaltSALTsaltSALTsalt"), 4096, 25);

            Assert.Equal(Hex("3d2eec4fe41c849b80c8d83662c0e44a8b291a964cf2f07038"), key);
        }

        [Fact]
        public void AESTransforms_EncryptTheFips197BlockAndRoundTripAStream()
        {
            byte[] key = Hex("000102030405060708090a0b0c0d0e0f");
            ICryptoTransform ecb = Cryptography.CreateAESEncryptor(key, new byte[16], CipherMode.ECB, PaddingMode.None);
            Assert.Equal(Hex("69c4e0d86a7b0430d8cdb78070b4c55a"), Cryptography.AESTransformBlock(ecb, Hex("00112233445566778899aabbccddeeff")));

            string iv = "0123456789abcdef";
            string text = "a text that is longer than one block";
            string cipher = Cryptography.AESTransformStream(Cryptography.CreateAESEncryptor("0123456789abcdef0123456789abcdef", iv, CipherMode.CBC, PaddingMode.PKCS7), text);
            Assert.Equal(48, cipher.Length);
            Assert.Equal(text, Cryptography.AESTransformStream(Cryptography.CreateAESDecryptor("0123456789abcdef0123456789abcdef", iv, CipherMode.CBC, PaddingMode.PKCS7), cipher));
        }
    }
}
