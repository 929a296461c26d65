/*
 * Computes lowercase hex MD5 or SHA-256 digests of a file or of a Node's data stream, returning a
 * localized not-available text when the node has no stream, and URL-encodes strings.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Common.Resources;
using Data.Files;

namespace Reports.NewDocumentReport.Utils
{
    internal static class NodeHelpers
    {
        internal static string GetMD5Hash(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return GetHash(stream, MD5.Create());
            }
        }

        internal static string GetMD5Hash(this Node node)
        {
            return GetHash(node.Data, MD5.Create());
        }

        internal static string GetSHA256Hash(this Node node)
        {
            return GetHash(node.Data, SHA256.Create());
        }

        internal static string GetHash(Stream stream, HashAlgorithm algorithm)
        {
            if (stream == null)
                return ResourceService.GetString("GlobalNA");

            // Rewinds first so a stream already read still hashes its whole content; this needs a
            // seekable stream.
            stream.Seek(0, SeekOrigin.Begin);
            var hash = algorithm.ComputeHash(stream);
            // "x2" gives two lowercase hex digits per byte, e.g. 0x0F → "0f", so MD5 yields 32
            // characters and SHA-256 yields 64.
            return string.Join("", hash.Select(b => b.ToString("x2")).ToArray());
        }
        public static string UrlEncode(this string url)
        {
            return Uri.EscapeDataString(url);
        }
    }
}
