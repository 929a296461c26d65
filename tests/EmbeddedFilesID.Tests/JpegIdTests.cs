using System.Collections.Generic;
using System.IO;
using System.Linq;
using EmbeddedFilesID;
using Xunit;

namespace EmbeddedFilesID.Tests
{
    public class JpegIdTests
    {
        /// <summary>
        /// A JPEG's structure: SOI, DQT, DHT, SOF0, SOS, entropy-coded data with a stuffed FF, EOI.
        /// </summary>
        private static byte[] Jpeg(int dataLength)
        {
            List<byte> jpeg = new List<byte> { 0xFF, 0xD8 };
            jpeg.AddRange(Segment(0xDB, 65));
            jpeg.AddRange(Segment(0xC4, 30));
            jpeg.AddRange(Segment(0xC0, 15));
            jpeg.AddRange(Segment(0xDA, 10));
            jpeg.AddRange(Enumerable.Range(0, dataLength).Select(i => (byte)(i % 200 + 1)));
            jpeg.AddRange(new byte[] { 0x10, 0xFF, 0x00, 0x20, 0xFF, 0xD9 });
            return jpeg.ToArray();
        }

        private static IEnumerable<byte> Segment(byte marker, int payload)
        {
            int length = payload + 2;
            return new byte[] { 0xFF, marker, (byte)(length >> 8), (byte)length }.Concat(Enumerable.Repeat((byte)7, payload));
        }

        [Fact]
        public void FindsEmbeddedJpegsAtTheirOffsetsWithTheirLengths()
        {
            byte[] first = Jpeg(100);
            byte[] second = Jpeg(40);
            MemoryStream stream = new MemoryStream();
            stream.Write(new byte[300], 0, 300);
            stream.Write(first, 0, first.Length);
            stream.Write(new byte[] { 0xFF, 0xD8, 0x00, 0x01 }, 0, 4);
            stream.Write(second, 0, second.Length);
            stream.Write(new byte[500], 0, 500);

            var found = new JpegId().GetEmbeddedJPEGs(stream, 0, stream.Length).ToList();

            Assert.Equal(2, found.Count);
            Assert.Equal(300, found[0].Offset);
            Assert.Equal(first.Length, found[0].Length);
            Assert.Equal(300 + first.Length + 4, found[1].Offset);
            Assert.Equal(second.Length, found[1].Length);
        }

        [Fact]
        public void FindsNoneWhereThereIsNoneOrTheImageIsCut()
        {
            MemoryStream none = new MemoryStream(Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray());
            Assert.Empty(new JpegId().GetEmbeddedJPEGs(none, 0, none.Length));

            byte[] cut = Jpeg(100).Take(200).Concat(new byte[400]).ToArray();
            MemoryStream cutStream = new MemoryStream(cut);
            Assert.Empty(new JpegId().GetEmbeddedJPEGs(cutStream, 0, cutStream.Length));
        }
    }
}
