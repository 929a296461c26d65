/*
 * Appends an RSA signature of a file's SHA1 hash to the end of the file, and checks such
 * signatures. The 2048-bit key pair is loaded from XML embedded as resources.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Zalvetor.Common.Services.Properties;
using Zalvetor.Common.Services.Types;

namespace Zalvetor.Common.Services.Common
{
    public static class SigningService
    {
        private const int KEY_LENGTH = 2048;
        // ReSharper disable once InconsistentNaming
        public const int SIGNATURE_SIZE = KEY_LENGTH / 8;

        public static void SignFile(string path, int bufferSize)
        {
            var rsa = new RSACryptoServiceProvider(KEY_LENGTH);
            rsa.FromXmlString(Encoding.UTF8.GetString(Resources.RSAPrivate));

            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                byte[] signedHashValue;
                // A positive bufferSize selects chunked hashing with a 1 MB buffer and SignHash;
                // zero or less lets SignData hash the stream itself.
                if (bufferSize > 0)
                {
                    var hashValue = ComputeHash(fileStream, new SHA1CryptoServiceProvider(), 1024 * 1024);
                    signedHashValue = rsa.SignHash(hashValue, CryptoConfig.MapNameToOID("SHA1"));
                }
                else
                {
                    signedHashValue = rsa.SignData(fileStream, new SHA1CryptoServiceProvider());
                }
                
                // Hashing leaves the stream position at the end; seeking there explicitly
                // guarantees the signature is appended after the content.
                fileStream.Seek(0, SeekOrigin.End);
                using (var signature = new BinaryWriter(fileStream))
                {
                    signature.Write(signedHashValue);
                }
            }
        }

        public static void SignFile(string path)
        {
            SignFile(path, 0);
        }

        public static bool VerifySignedFile(string path)
        {
            var rsa = new RSACryptoServiceProvider(KEY_LENGTH);
            rsa.FromXmlString(Encoding.UTF8.GetString(Resources.RSAPublic));

            byte[] hashValue;
            byte[] signature;
            using (var fileStream = new SignedFileStream(path, FileMode.Open, FileAccess.Read))
            {
                signature = fileStream.Signature;
                hashValue = ComputeHash(fileStream, SHA1.Create(), 1024 * 1024);
            }

            var result = rsa.VerifyHash(hashValue, null, signature);
            return result;
        }

        private static byte[] ComputeHash(FileStream fileStream, HashAlgorithm algorithm, int bufferSize) 
        {
            algorithm.Initialize();
            // The buffer never exceeds the file length. An empty file gets a zero-length buffer
            // and stops after one empty read. A 3 MB file takes three 1 MB reads, then a zero-byte
            // read, before TransformFinalBlock completes the hash.
            var buffer = new byte[Math.Min(fileStream.Length, bufferSize)];
            int result;
            do
            {
                result = fileStream.Read(buffer, 0, buffer.Length);
                algorithm.TransformBlock(buffer, 0, result, null, 0);
            } while (result > 0);
            algorithm.TransformFinalBlock(buffer, 0, 0);
            return algorithm.Hash;
        }
    }
}
