using System;
using System.IO;
using Services.IsolatedStorage;
using Xunit;

namespace Services.Tests
{
    public class IsolatedStorageTests
    {
        public IsolatedStorageTests()
        {
            TestEnvironment.Ensure();
        }

        [Fact]
        public void EachSessionGetsItsOwnFolderAndNumberedTempFiles()
        {
            string id = Guid.NewGuid().ToString("N");
            // Under the reader licence a full build runs as the logical analyzer.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "UFED Logical Analyzer"), IsolatedStorageService.AppFolder);

            IsolatedPath first = IsolatedStorageService.CreateIsolatedPath("Zip#" + id);
            IsolatedPath second = IsolatedStorageService.CreateIsolatedPath("Zip#" + id);
            Assert.Equal(Path.Combine(IsolatedStorageService.AppFolder, "Zip_" + id + "_0"), first.Path);
            Assert.Equal(Path.Combine(IsolatedStorageService.AppFolder, "Zip_" + id + "_1"), second.Path);
            Assert.True(Directory.Exists(second.Path));

            IsolatedPath file = IsolatedStorageService.CreateIsolatedFilePath(first, "log.txt");
            Assert.Equal(Path.Combine(first.Path, "log.txt_0"), file.Path);
            using (IsolatedFileStream stream = IsolatedStorageService.CreateIsolatedFile(file, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
            }
            // Disposing through the service closed the file.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file.Path));
            Assert.Equal(Path.Combine(first.Path, "log.txt_1"), IsolatedStorageService.CreateIsolatedFilePath(first, "log.txt").Path);

            Assert.Same(IsolatedStorageService.GetSharedIsolatedPath("shared" + id), IsolatedStorageService.GetSharedIsolatedPath("shared" + id));
        }

        [Fact]
        public void OnlyPathsTheServiceHandedOutAndFreeExactNamesAreAccepted()
        {
            IsolatedPath folder = IsolatedStorageService.CreateIsolatedPath(Guid.NewGuid().ToString("N"));
            Assert.Throws<ArgumentException>(() => IsolatedStorageService.CreateIsolatedFile(new IsolatedPath(Path.Combine(folder.Path, "stray.db")), FileMode.Create, FileAccess.Write, FileShare.None));

            IsolatedPath exact = IsolatedStorageService.CreateIsolatedFilePathExact(folder, "phone.db");
            Assert.Equal(Path.Combine(folder.Path, "phone.db"), exact.Path);

            // Asked again before the file exists, the same registered path comes back.
            IsolatedPath again = IsolatedStorageService.CreateIsolatedFilePathExact(folder, "phone.db");
            using (IsolatedFileStream stream = IsolatedStorageService.CreateIsolatedFile(again, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                stream.WriteByte(7);
            }

            Assert.Null(IsolatedStorageService.CreateIsolatedFilePathExact(folder, "phone.db"));
        }
    }
}
