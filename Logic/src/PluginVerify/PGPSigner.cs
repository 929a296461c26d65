/*
 * Signs a file as an OpenPGP message. It takes the first signing key in a secret key ring bundle
 * and unlocks it with the stored password. It then writes a one-pass signature packet, a binary
 * literal data packet with the file bytes, and the SHA-256 signature packet. This uncompressed
 * order is the one PGPVerifier reads back.
 */
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Bcpg;
using Zalvetor.Logger;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Bcpg = Org.BouncyCastle.Bcpg;
using System.IO;

namespace Logic.PluginVerify
{
    public class PGPSigner
    {
        private readonly Stream _secretKey;
        private readonly char[] _password;

        public PGPSigner(Stream secretKey, char[] password)
        {
            _secretKey = secretKey;
            _password = password;
        }

        /// <summary>
        /// The decoder stream accepts armored or binary key data. Rings and keys are scanned in
        /// order, and null is returned when no key can sign.
        /// </summary>
        private PgpSecretKey ReadSecretKey()
        {
            Stream sin = PgpUtilities.GetDecoderStream(_secretKey);
            PgpSecretKeyRingBundle pgpSec = new PgpSecretKeyRingBundle(sin);

            foreach (PgpSecretKeyRing keyRing in pgpSec.GetKeyRings())
            {
                foreach (PgpSecretKey key in keyRing.GetSecretKeys())
                {
                    if (key.IsSigningKey)
                        return key;
                }
            }
            return null;
        }


        public void SignFile(FileStream inputFile, Stream outputFile)
        {


            PgpSecretKey pgpSec = ReadSecretKey();
            PgpPrivateKey pgpPrivKey = pgpSec.ExtractPrivateKey(_password);
            PgpSignatureGenerator sGen = new PgpSignatureGenerator(
            pgpSec.PublicKey.Algorithm, HashAlgorithmTag.Sha256);
            sGen.InitSign(PgpSignature.BinaryDocument, pgpPrivKey);

            // Only the first user ID, if there is one, goes into the hashed subpackets. A key with
            // no user ID is signed without that subpacket.
            foreach (string userId in pgpSec.PublicKey.GetUserIds())
            {
                PgpSignatureSubpacketGenerator spGen = new PgpSignatureSubpacketGenerator();

                spGen.SetSignerUserId(false, userId);

                sGen.SetHashedSubpackets(spGen.Generate());

                // Just the first one!     
                break;
            }

            using (BcpgOutputStream bOut = new BcpgOutputStream(outputFile)) {
                sGen.GenerateOnePassVersion(false).Encode(bOut);
                PgpLiteralDataGenerator lGen = new PgpLiteralDataGenerator();
                // The FileInfo supplies the literal packet's file name and length, so the bytes
                // written below must match the file's size on disk.
                var lOut = lGen.Open(bOut, PgpLiteralData.Binary, new FileInfo(inputFile.Name));
                var bytes = new byte[inputFile.Length];
                inputFile.Read(bytes, 0, bytes.Length);
                lOut.Write(bytes, 0, bytes.Length);
                // The same bytes feed the literal packet and the signature hash, so the signature
                // covers exactly the payload a verifier reads out.
                sGen.Update(bytes);
                sGen.Generate().Encode(bOut);
                lGen.Close();
            }
        }
    }
}
