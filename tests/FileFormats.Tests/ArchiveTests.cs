using System;
using System.IO;
using System.Linq;
using System.Text;
using Data.Files;
using Data.Memory;
using FileFormats.TAR;
using FileFormats.ZIP;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip;
using Utils.Streams;
using Xunit;
using CompressionMethod = FileFormats.ZIP.CompressionMethod;
using ZipException = FileFormats.ZIP.ZipException;

namespace FileFormats.Tests
{
    public class ArchiveTests
    {
        private static readonly DateTime Stamp = new DateTime(2021, 3, 4, 5, 6, 8);

        private static string ReadAll(Stream stream)
        {
            stream.Position = 0;
            return new StreamReader(stream, Encoding.ASCII).ReadToEnd();
        }

        private static MemoryRange Range(byte[] bytes)
        {
            return new MemoryRange(new Chunk(new MemoryStream(bytes), 0, bytes.Length));
        }

        /// <summary>
        /// A ZIP with a folder, a stored file and a deflated file.
        /// </summary>
        private static byte[] MakeZip()
        {
            var output = new MemoryStream();
            using (var zip = new ZipOutputStream(output) { IsStreamOwner = false })
            {
                zip.PutNextEntry(new ZipEntry("docs/") { DateTime = Stamp });
                var stored = Encoding.ASCII.GetBytes("stored text");
                zip.PutNextEntry(new ZipEntry("docs/plain.txt") { DateTime = Stamp, CompressionMethod = ICSharpCode.SharpZipLib.Zip.CompressionMethod.Stored, Size = stored.Length });
                zip.Write(stored, 0, stored.Length);
                var deflated = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("deflate me ", 200)));
                zip.PutNextEntry(new ZipEntry("packed.txt") { DateTime = Stamp, CompressionMethod = ICSharpCode.SharpZipLib.Zip.CompressionMethod.Deflated });
                zip.Write(deflated, 0, deflated.Length);
            }
            return output.ToArray();
        }

        [Fact]
        public void ZipEntriesAreListedFromTheCentralDirectoryAndReadBackStoredOrInflated()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            File.WriteAllBytes(path, MakeZip());

            foreach (var archive in new[] { new Archive(path), new Archive(new Node("x.zip", NodeType.File) { Data = Range(MakeZip()) }, Path.GetTempPath()) })
            {
                Assert.Equal(new[] { "docs/", "docs/plain.txt", "packed.txt" }, archive.Entries.Select(e => e.Name));
                Assert.Equal(new[] { ArchiveEntryType.Directory, ArchiveEntryType.File, ArchiveEntryType.File }, archive.Entries.Select(e => e.Type).ToArray());

                var stored = archive.Entries[1];
                Assert.Equal(CompressionMethod.Stored, stored.CompressionMethod);
                Assert.Equal(Stamp, stored.ModifyTime);
                Assert.Equal("stored text", ReadAll(stored.Memory));

                var packed = archive.Entries[2];
                Assert.Equal(CompressionMethod.Deflated, packed.CompressionMethod);
                Assert.True(packed.CompressedSize < packed.Size);
                Assert.Equal(string.Concat(Enumerable.Repeat("deflate me ", 200)), ReadAll(packed.Memory));
            }
        }

        [Fact]
        public void AZip64ArchiveWhoseEndRecordSaturatesTheDirectorySizeOpens()
        {
            byte[] zip = MakeZip();
            int end = zip.Length - 22;
            var output = new MemoryStream();
            var writer = new BinaryWriter(output);
            writer.Write(zip, 0, end);
            // ZIP64 end record, then its locator, then the end record with saturated size and start.
            writer.Write(0x06064b50); writer.Write(44L); writer.Write((short)45); writer.Write((short)45); writer.Write(0L);
            writer.Write((long)BitConverter.ToUInt16(zip, end + 8)); writer.Write((long)BitConverter.ToUInt16(zip, end + 10));
            writer.Write((long)BitConverter.ToUInt32(zip, end + 12)); writer.Write((long)BitConverter.ToUInt32(zip, end + 16));
            writer.Write(0x07064b50); writer.Write(0); writer.Write((long)end); writer.Write(1);
            writer.Write(zip, end, 12); writer.Write(-1L); writer.Write((short)0);

            var archive = new Archive(new Node("x.zip", NodeType.File) { Data = Range(output.ToArray()) }, Path.GetTempPath());
            Assert.Equal(new[] { "docs/", "docs/plain.txt", "packed.txt" }, archive.Entries.Select(e => e.Name));
        }

        [Fact]
        public void ADeflatedEntryWithABrokenLocalHeaderFailsToReadInsteadOfComingBackEmpty()
        {
            byte[] zip = MakeZip();
            var packed = new Archive(new Node("x.zip", NodeType.File) { Data = Range(zip) }, Path.GetTempPath()).Entries[2];
            zip[packed.Offset] = 0;

            Assert.Contains("local header signature", Assert.Throws<ZipException>(() => packed.Memory).Message);
        }

        [Fact]
        public void DataWithoutAnEndRecordOrWithAMissingSplitPartIsNoArchive()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);

            string notZip = Path.Combine(folder, "notes.zip");
            File.WriteAllText(notZip, new string('x', 100));
            Assert.Equal("Cannot find central directory", Assert.Throws<ZipException>(() => new Archive(notZip)).Message);

            // The end record says this is the second disk of a split set, so data.z01 must lie beside it.
            byte[] zip = MakeZip();
            int endRecord = zip.Length - 22;
            Assert.Equal(0x06054b50, BitConverter.ToInt32(zip, endRecord));
            zip[endRecord + 4] = 1;
            string split = Path.Combine(folder, "data.zip");
            File.WriteAllBytes(split, zip);
            Assert.Contains("data.z01", Assert.Throws<ZipException>(() => new Archive(split)).Message);
        }

        private static void AddTarEntry(TarOutputStream tar, string name, byte type, string content, DateTime time, string link = null)
        {
            var entry = TarEntry.CreateTarEntry(name);
            entry.TarHeader.TypeFlag = type;
            entry.ModTime = time;
            if (link != null)
                entry.TarHeader.LinkName = link;
            var bytes = Encoding.ASCII.GetBytes(content ?? string.Empty);
            entry.Size = bytes.Length;
            tar.PutNextEntry(entry);
            tar.Write(bytes, 0, bytes.Length);
            tar.CloseEntry();
        }

        [Fact]
        public void TarBecomesAFileSystemWithFoldersLinksLongNamesAndTheNewestCopyOfAFile()
        {
            var output = new MemoryStream();
            string longName = "deep/" + new string('n', 120) + ".txt";
            using (var tar = new TarOutputStream(output, Encoding.ASCII) { IsStreamOwner = false })
            {
                AddTarEntry(tar, "docs/", TarHeader.LF_DIR, null, Stamp);
                AddTarEntry(tar, "docs/a.txt", TarHeader.LF_NORMAL, "old", Stamp);
                AddTarEntry(tar, "docs/a.txt", TarHeader.LF_NORMAL, "new", Stamp.AddHours(1));
                AddTarEntry(tar, "docs/b.txt", TarHeader.LF_SYMLINK, null, Stamp, "a.txt");
                AddTarEntry(tar, longName, TarHeader.LF_NORMAL, "long", Stamp);
            }

            FileSystem fs = TARArchive.GetFSFromTar(Range(output.ToArray()), "phone.tar");

            Assert.Equal("phone.tar", fs.Name);
            Node docs = fs.GetByPath("docs");
            Assert.Equal(NodeType.Directory, docs.Type);
            Assert.Equal(new[] { "a.txt", "b.txt" }, docs.Children.Select(n => n.Name));
            Node a = fs.GetByPath("docs/a.txt");
            Assert.Equal("new", ReadAll(a.Data));
            Assert.Equal(new DateTimeOffset(Stamp.AddHours(1), TimeSpan.Zero), a.ModifyTime.Value);
            var link = (Link)fs.GetByPath("docs/b.txt");
            Assert.Equal("a.txt", link.LinkPath);
            Assert.Same(a, link.GetNode());
            Assert.Equal("long", ReadAll(fs.GetByPath(longName).Data));

            Assert.Null(TARArchive.GetFSFromTar(Range(new byte[0])));
        }
    }
}
