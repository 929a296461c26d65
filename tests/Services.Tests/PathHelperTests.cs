using System;
using System.IO;
using Services.Helpers;
using Xunit;

namespace Services.Tests
{
    public class PathHelperTests
    {
        [Fact]
        public void NamesAreMadeSafeForTheFileSystem()
        {
            Assert.Equal("(unnamed)", PathHelper.GetSafeFileName(null));
            Assert.Equal("(unnamed)", PathHelper.GetSafeFileName(""));
            // The leading slash names the root; later slashes and '#' are replaced.
            Assert.Equal("(root)dir_a_b.txt", PathHelper.GetSafeFileName("/dir/a#b.txt"));
            // Characters that XML cannot hold are dropped.
            Assert.Equal("ab.txt", PathHelper.GetSafeFileName("a\uFFFFb.txt"));
        }

        [Fact]
        public void NamesTakenInTheFolderGetTheFirstFreeNumber()
        {
            string folder = Path.Combine(Path.GetTempPath(), "PathHelperTests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.Equal("a.txt", PathHelper.GetSafeFileName(folder, "a.txt"));
                File.WriteAllText(Path.Combine(folder, "a.txt"), "");
                File.WriteAllText(Path.Combine(folder, "a(2).txt"), "");
                Assert.Equal("a(3).txt", PathHelper.GetSafeFileName(folder, "a.txt"));

                string output = Path.Combine(folder, "out");
                Assert.Equal(output, PathHelper.GetSafeNonDuplicatedFolderName(output));
                Directory.CreateDirectory(output);
                Assert.Equal(output + "(2)", PathHelper.GetSafeNonDuplicatedFolderName(output));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LongPathsAreShortenedAroundTheFileName()
        {
            Assert.Equal(@"C:\...\file.txt", PathHelper.GetTruncatedPath(@"C:\abc\defgh\file.txt", 15));
            Assert.Equal(@"C:\abc\defgh\file.txt", PathHelper.GetTruncatedPath(@"C:\abc\defgh\file.txt", 21));
            Assert.Equal("abc...", PathHelper.GetTruncatedPath("abcdefgh", 6));
            Assert.Equal("file.txt", PathHelper.GetTruncatedPath(@"C:\abc\file.txt", 8));
            Assert.Equal("", PathHelper.GetTruncatedPath("abcdefgh", 2));
        }
    }
}
