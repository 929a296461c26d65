/*
 * Checks an OpenPGP signed message against a public key ring and copies out the signed payload.
 * Verify buffers the payload in memory and writes it to the caller's stream once reading has
 * finished, whether or not the signature matched. Any exception, such as an unknown key id or
 * packets in an unexpected order, becomes FailedToVerify and nothing is written.
 */
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.IO;
using System;
using System.IO;
using Bcpg = Org.BouncyCastle.Bcpg;

namespace Logic.PluginVerify
{
    internal class PGPVerifier
    {
        Stream _pubKey = null;
        public PGPVerifier(Stream publicKey)
        {
            _pubKey = publicKey;
        }

        public VerifyResult Verify(Stream signedFile, Stream outputStream)
        {
            try
            {
                MemoryStream buffer = new MemoryStream();

                bool res = VerifyInternal(signedFile, buffer);
                outputStream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
                if (res)
                    return VerifyResult.GoodSignature;
                else
                    return VerifyResult.BadSignature;
            }
            catch (Exception)
            {
                return VerifyResult.FailedToVerify;
            }

        }

        private bool VerifyInternal(Stream signedFile, Stream outputStream)
        {
            Stream input = PgpUtilities.GetDecoderStream(signedFile);

            PgpObjectFactory pgpFact = new PgpObjectFactory(input);
            PgpObject o = pgpFact.NextPgpObject();
            PgpCompressedData c1 = o as PgpCompressedData;

            // A compressed wrapper is optional. When it is present, the remaining packets are read
            // from inside it.
            if (c1 != null)
            {
                pgpFact = new PgpObjectFactory(c1.GetDataStream());
                o = pgpFact.NextPgpObject();
            }

            PgpOnePassSignatureList p1 = (PgpOnePassSignatureList)o;

            // Only the first one-pass signature is used, and its key id selects the public key.
            PgpOnePassSignature ops = p1[0];

            //Retrieving public key

            PgpPublicKeyRingBundle pgpRing = new PgpPublicKeyRingBundle(PgpUtilities.GetDecoderStream(_pubKey));

            PgpPublicKey pubKey = pgpRing.GetPublicKey(ops.KeyId);
            if (pubKey == null)
                throw new Exception(String.Format("Couldn't read public key for key id {0:x}", ops.KeyId));

            ops.InitVerify(pubKey);

            PgpLiteralData p2 = (PgpLiteralData)pgpFact.NextPgpObject();

            Stream dIn = p2.GetInputStream();
            int ch;

            // Each payload byte goes to both the output buffer and the signature hash, one byte at
            // a time.
            while ((ch = dIn.ReadByte()) >= 0)
            {
                outputStream.WriteByte((byte)ch);
                ops.Update((byte)ch);
            }

            PgpSignatureList p3 = (PgpSignatureList)pgpFact.NextPgpObject();

            // The first trailing signature packet is checked against the one-pass header that was
            // hashed above.
            if (ops.Verify(p3[0]))
                return true;
            else
                return false;
        }
    }
}
