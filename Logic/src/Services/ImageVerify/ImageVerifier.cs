using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Zalvetor.Common.Services.Common.Ufd;
using Data.Files;

namespace Logic.Services.ImageVerify
{
    /// <summary>
    /// Checks the images against the hashes their extraction recorded: each image with hashes is
    /// read once and every hash function it has a value for is calculated on the way, into the
    /// hash's CalculatedHashValue (lower-case hex). The image's file is read, or its memory when
    /// the file is not there. Progress is counted in kilobytes read, out of DumpSize.
    /// </summary>
    public class ImageVerifier
    {
        private const int BufferSize = 1 << 20;

        private readonly IList<Image> _images;

        public ImageVerifier(IEnumerable<Image> images)
        {
            if (images == null)
            {
                throw new ArgumentNullException("images");
            }
            _images = images.Where(i => i.ImageHashes.Count > 0).ToList();
        }

        public event EventHandler<UfdHashVerifierEventArgs> ProgressChanged;

        /// <summary>
        /// The kilobytes to read: the length of every image that has hashes.
        /// </summary>
        public int DumpSize
        {
            get { return (int)Math.Min(int.MaxValue, _images.Sum(i => GetLength(i)) / 1024); }
        }

        public void Verify()
        {
            int total = DumpSize;
            long readBefore = 0;
            foreach (var image in _images)
            {
                var algorithms = image.ImageHashes.Select(h => h.HashFunc).Distinct()
                                      .ToDictionary(f => f, f => (HashAlgorithm)(f == HashFunction.MD5 ? (HashAlgorithm)MD5.Create() : SHA256.Create()));
                try
                {
                    using (var stream = OpenImage(image))
                    {
                        if (stream == null)
                        {
                            continue;
                        }

                        var buffer = new byte[BufferSize];
                        long read = 0;
                        int count;
                        while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            foreach (var algorithm in algorithms.Values)
                            {
                                algorithm.TransformBlock(buffer, 0, count, null, 0);
                            }
                            read += count;
                            OnProgressChanged(total, (int)Math.Min(int.MaxValue, (readBefore + read) / 1024));
                        }
                        readBefore += read;
                    }

                    foreach (var algorithm in algorithms.Values)
                    {
                        algorithm.TransformFinalBlock(new byte[0], 0, 0);
                    }
                    foreach (var hash in image.ImageHashes)
                    {
                        hash.CalculatedHashValue = ToHex(algorithms[hash.HashFunc].Hash);
                    }
                }
                finally
                {
                    foreach (var algorithm in algorithms.Values)
                    {
                        algorithm.Dispose();
                    }
                }
            }
        }

        private static long GetLength(Image image)
        {
            if (!string.IsNullOrEmpty(image.File) && File.Exists(image.File))
            {
                return new FileInfo(image.File).Length;
            }
            return image.Memory != null ? image.Memory.Length : 0;
        }

        /// <summary>
        /// The image's file, or a view of its memory; null when it has neither.
        /// </summary>
        private static Stream OpenImage(Image image)
        {
            if (!string.IsNullOrEmpty(image.File) && File.Exists(image.File))
            {
                return new FileStream(image.File, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            return image.Memory != null ? image.Memory.GetSubRange(0, image.Memory.Length) : null;
        }

        private static string ToHex(byte[] bytes)
        {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }

        private void OnProgressChanged(int total, int current)
        {
            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, new UfdHashVerifierEventArgs(total, current));
            }
        }
    }
}
