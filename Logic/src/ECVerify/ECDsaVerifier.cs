/*
 * Checks ECDSA signatures with BouncyCastle against one public key, which the constructor parses
 * from the PEM text in Keys.defaultKey. Verify splits a raw signature into r and s and runs the
 * signer in verification mode.
 */
using System.IO;
using System.Text;
using Logic.PluginVerify;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;

namespace Logic.ECVerify
{
    public class ECDsaVerifier
    {
        private ECPublicKeyParameters _publicKey;

        public ECDsaVerifier()
        {
            LoadPublicKey();
        }
        private void LoadPublicKey()
        {
            var publicKeyString = Encoding.ASCII.GetString(Keys.defaultKey);

            PemReader pemReader = new PemReader(new StringReader(publicKeyString));
            
            _publicKey = (ECPublicKeyParameters)pemReader.ReadObject();

        }

        public bool Verify(byte[] message, byte[] signature)
        {
            
            // Odd lengths and signatures shorter than 32 bytes throw SignatureException instead of
            // returning false.
            if ((signature.Length % 2) != 0 || signature.Length < 32)
                throw new SignatureException("Bad signature value");

            // Each half is read as an unsigned big-endian number, so a 64-byte signature gives r
            // from bytes 0–31 and s from 32–63.
            BigInteger r = new BigInteger(1, signature, 0, signature.Length / 2);
            BigInteger s = new BigInteger(1, signature, signature.Length / 2, signature.Length / 2);

            ECDsaSigner signer = new ECDsaSigner();            
            signer.Init(false, _publicKey);
            return signer.VerifySignature(message, r, s);
        }
    }
}
