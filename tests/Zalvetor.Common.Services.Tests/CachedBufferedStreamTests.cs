using System.IO;
using System.Linq;
using Xunit;
using Zalvetor.Common.Services.Interfaces.Diagnostics;

namespace Zalvetor.Common.Services.Tests
{
    public class CachedBufferedStreamTests
    {
        [Fact]
        public void ReadsGiveTheBytesBelowAndGoingBackIsServedFromTheLastBlocks()
        {
            var bytes = Enumerable.Range(0, 1000).Select(i => (byte)(i * 7)).ToArray();
            CachedBufferedStream.ResetStats();
            using (var stream = new CachedBufferedStream(new MemoryStream(bytes), 100, 2))
            {
                var buffer = new byte[250];
                stream.Position = 150;
                Assert.Equal(250, stream.Read(buffer, 0, 250));
                Assert.Equal(bytes.Skip(150).Take(250), buffer);
                Assert.Equal(0, CachedBufferedStream.CachedReadCount);

                // Blocks 300 and 200 are the last two kept; block 100 was dropped.
                stream.Seek(-150, SeekOrigin.Current);
                Assert.Equal(150, stream.Read(buffer, 0, 150));
                Assert.Equal(bytes.Skip(250).Take(150), buffer.Take(150));
                Assert.Equal(2, CachedBufferedStream.CachedReadCount);
                Assert.Equal(150, CachedBufferedStream.BytesReadFromCache);

                stream.Position = 120;
                stream.Read(buffer, 0, 10);
                Assert.Equal(4, CachedBufferedStream.NonCachedReadCount);
                Assert.Equal(new[] { "100: 2" }, CachedBufferedStream.CacheHitCount);

                stream.Seek(-10, SeekOrigin.End);
                Assert.Equal(10, stream.Read(buffer, 0, 100));
                Assert.Equal(0, stream.Read(buffer, 0, 100));
            }
        }
    }
}
