/*
 * Computes lowercase hex digests of files and node data streams, and percent-encodes URL parts.
 */
namespace Reports.NewDocumentReport
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;

    using Common.Resources;

    using Data;
    using Data.Files;

    using Services.Logger;

    internal static class NodeHelpers
    {
        /// <summary>
        /// Any failure to open or read the file is logged with its stack trace and gives an empty
        /// string, not an exception.
        /// </summary>
        internal static string GetMD5Hash(string path)
        {
            try
            {
                using (var file = File.OpenRead(path))
                {
                    return GetHash(file, MD5.Create());
                }
            }
            catch (Exception ex)
            {
                ServiceLog.Error(string.Format("NodeHelpers.GetMD5Hash(): {0}", ex.StackTrace));
                return string.Empty;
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

        /// <summary>
        /// A null stream gives the localized "N/A" text instead of a hash. Each byte becomes two
        /// lowercase hex digits, for example 0x0A becomes "0a". An MD5 result is therefore 32
        /// characters and a SHA256 result 64.
        /// </summary>
        internal static string GetHash(Stream stream, HashAlgorithm algorithm)
        {
            if (stream == null)
            {
                return ResourceService.GetString("GlobalNA");
            }

            // Rewinding makes the hash cover the whole stream even if it was read before. This
            // needs a seekable stream.
            stream.Seek(0, SeekOrigin.Begin);

            var result = algorithm.ComputeHash(stream);
            return string.Join(string.Empty, result.Select(b => b.ToString("x2")).ToArray());
        }

        /// <summary>
        /// EscapeDataString percent-encodes reserved characters, so a space becomes "%20".
        /// </summary>
        public static string UrlEncode(this string url)
        {
            return Uri.EscapeDataString(url);
        }
    }
}
