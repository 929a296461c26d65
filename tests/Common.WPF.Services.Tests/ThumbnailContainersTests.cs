using System;
using System.IO;
using System.Runtime.Caching;
using Common.WPF.Services.Thumbnail;
using Xunit;

namespace Common.WPF.Services.Tests
{
    /// <summary>
    /// The stores the thumbnail service writes made thumbnails to and finds them again in by image
    /// id: a SQLite file, a folder and memory.
    /// </summary>
    public class ThumbnailContainersTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "thumbs-" + Guid.NewGuid().ToString("N"));
        private static readonly byte[] First = { 1, 2, 3 };
        private static readonly byte[] Second = { 9, 9 };

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void DbContainer_StoresById_AndFindsThemAgainAfterReopening()
        {
            Directory.CreateDirectory(_folder);
            string file = Path.Combine(_folder, "thumbs.db");
            var container = new ThumbnailDBContainer(file, 64);
            container.AddThumbnail("img-1", First);
            container.AddThumbnail("img-1", Second);
            container.AddThumbnail("empty", null);

            Assert.Equal(First, container.GetThumbnail("img-1"));
            Assert.Null(container.GetThumbnail("empty"));
            Assert.Null(container.GetThumbnail("unknown"));

            var reopened = new ThumbnailDBContainer(file);
            Assert.NotEqual(container.Id, reopened.Id);
            Assert.Equal(First, reopened.GetThumbnail("img-1"));

            using (var copy = new MemoryStream())
            {
                reopened.Save(copy);
                Assert.Equal(File.ReadAllBytes(file), copy.ToArray());
            }
            reopened.Clear();
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void DbContainer_AddsTheTableToAnExistingEmptyFile()
        {
            Directory.CreateDirectory(_folder);
            string file = Path.Combine(_folder, "existing.db");
            File.WriteAllBytes(file, new byte[0]);

            var container = new ThumbnailDBContainer(file);
            container.AddThumbnail("a", First);
            Assert.Equal(First, container.GetThumbnail("a"));
        }

        [Fact]
        public void FolderContainer_StoresOneFilePerId_FirstWriteWins()
        {
            var container = new FilesystemContainer(_folder, 96);
            container.AddThumbnail("img-1", First);
            container.AddThumbnail("img-1", Second);
            container.AddThumbnail("nothing", new byte[0]);

            Assert.Equal(First, container.GetThumbnail("img-1"));
            Assert.Equal(First, File.ReadAllBytes(Path.Combine(_folder, "img-1")));
            Assert.Null(container.GetThumbnail("nothing"));

            container.Clear();
            Assert.False(Directory.Exists(_folder));
            Assert.Null(container.GetThumbnail("img-1"));
        }

        [Fact]
        public void MemoryContainer_StoresById_KeepsTheFirst_AndEmptyForNull()
        {
            var container = new ThumbnailCacheContainer(new CacheItemPolicy { SlidingExpiration = TimeSpan.FromMinutes(5) });
            container.AddThumbnail("img-1", First);
            container.AddThumbnail("img-1", Second);
            container.AddThumbnail("empty", null);

            Assert.Equal(First, container.GetThumbnail("img-1"));
            Assert.Equal(new byte[0], container.GetThumbnail("empty"));
            Assert.Null(container.GetThumbnail("unknown"));
        }
    }
}
