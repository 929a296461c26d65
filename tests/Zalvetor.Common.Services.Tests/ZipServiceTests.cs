using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using Zalvetor.Common.Services.Common.Zip;
using Zalvetor.Common.Services.Interfaces;

namespace Zalvetor.Common.Services.Tests
{
    public class ZipServiceTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ZipServiceTests-" + Guid.NewGuid().ToString("N"));
        private readonly string _source;

        public ZipServiceTests()
        {
            _source = Path.Combine(_dir, "logs");
            Directory.CreateDirectory(Path.Combine(_source, "sub"));
            File.WriteAllText(Path.Combine(_source, "a.txt"), new string('a', 20000));
            File.WriteAllText(Path.Combine(_source, "sub", "b.txt"), "second file");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        // Entry name -> (compression method, content) of every file in the zip.
        private static Dictionary<string, Tuple<CompressionMethod, string>> ReadZip(string path)
        {
            var result = new Dictionary<string, Tuple<CompressionMethod, string>>();
            using (var zip = new ZipFile(path))
            {
                foreach (ZipEntry entry in zip)
                {
                    using (var reader = new StreamReader(zip.GetInputStream(entry), Encoding.UTF8))
                        result[entry.Name] = Tuple.Create(entry.CompressionMethod, reader.ReadToEnd());
                }
            }
            return result;
        }

        [Fact]
        public void Zip_DeflatesTheFolderWithItsSubFolders_ReportingProgressAndFinish()
        {
            var service = new ZipService();
            var progress = new List<int>();
            var finished = new List<bool>();
            service.Progress += progress.Add;
            service.Finish += finished.Add;
            string output = Path.Combine(_dir, "logs.zip");

            service.Zip(_source, output, 9);

            var entries = ReadZip(output);
            Assert.Equal(new[] { "a.txt", "sub/b.txt" }, entries.Keys.OrderBy(k => k));
            Assert.Equal(CompressionMethod.Deflated, entries["a.txt"].Item1);
            Assert.Equal(new string('a', 20000), entries["a.txt"].Item2);
            Assert.Equal("second file", entries["sub/b.txt"].Item2);
            Assert.True(new FileInfo(output).Length < 20000);
            Assert.Equal(100, progress.Last());
            Assert.Equal(new[] { false }, finished);
        }

        [Fact]
        public void Store_IntoAPathKeepsTheFilesUncompressed_AndIntoACreatedZipFileAtItsLevel()
        {
            IZipService service = new ZipService();
            string stored = Path.Combine(_dir, "stored.zip");
            string created = Path.Combine(_dir, "created.zip");

            service.Store(_source, stored);
            IZipFile zipFile = service.CreateZipFile(created);
            service.Store(_source, CancellationToken.None, zipFile);
            zipFile.Close();

            foreach (var path in new[] { stored, created })
            {
                var entries = ReadZip(path);
                Assert.Equal(new[] { "a.txt", "sub/b.txt" }, entries.Keys.OrderBy(k => k));
                Assert.Equal("second file", entries["sub/b.txt"].Item2);
                Assert.Equal(path == stored ? CompressionMethod.Stored : CompressionMethod.Deflated, entries["a.txt"].Item1);
            }
        }

        [Fact]
        public void Zip_WhenCancelled_AddsNoFileAndFinishesAsCancelled()
        {
            var service = new ZipService();
            var finished = new List<bool>();
            service.Finish += finished.Add;
            string output = Path.Combine(_dir, "cancelled.zip");

            service.Zip(_source, new CancellationToken(true), output);

            Assert.Empty(ReadZip(output));
            Assert.Equal(new[] { true }, finished);
        }

        private class OtherZipFile : IZipFile
        {
            public void Close() { }
        }

        [Fact]
        public void Store_IntoAZipFileOfAnotherImplementation_Throws()
        {
            var service = new ZipService();

            Assert.Throws<InvalidOperationException>(() => service.Store(_source, CancellationToken.None, new OtherZipFile()));
        }
    }
}
