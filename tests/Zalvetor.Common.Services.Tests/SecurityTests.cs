using System;
using System.IO;
using Xunit;
using Zalvetor.Common.Services.Common;
using Zalvetor.Common.Services.Security;

namespace Zalvetor.Common.Services.Tests
{
    public class SigningServiceTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "SigningServiceTests-" + Guid.NewGuid().ToString("N"));

        public SigningServiceTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        // Both ways of signing: the whole stream at once (0) and the hash read in blocks.
        [Theory]
        [InlineData(0)]
        [InlineData(4096)]
        public void SignFile_AppendsASignatureThatVerifies_AndAChangedCopyFails(int bufferSize)
        {
            string path = Path.Combine(_dir, "report.ufdr");
            byte[] content = new byte[100000];
            new Random(1).NextBytes(content);
            File.WriteAllBytes(path, content);

            SigningService.SignFile(path, bufferSize);

            Assert.Equal(content.Length + SigningService.SIGNATURE_SIZE, new FileInfo(path).Length);
            Assert.True(SigningService.VerifySignedFile(path));

            string changed = Path.Combine(_dir, "changed.ufdr");
            byte[] bytes = File.ReadAllBytes(path);
            bytes[500] ^= 1;
            File.WriteAllBytes(changed, bytes);
            Assert.False(SigningService.VerifySignedFile(changed));
        }

        [Fact]
        public void VerifySignedFile_OfAnUnsignedFile_Fails()
        {
            string path = Path.Combine(_dir, "plain.txt");
            File.WriteAllBytes(path, new byte[1000]);

            Assert.False(SigningService.VerifySignedFile(path));
        }
    }

    public class EncryptionUtilTests
    {
        [Fact]
        public void DecryptBlob_GivesBackWhatEncryptBlobWasGiven()
        {
            string plain = "chain element <x>\u05e9\u05dc\u05d5\u05dd";

            string first = EncryptionUtil.EncryptBlob(plain);
            string second = EncryptionUtil.EncryptBlob(plain);

            Assert.NotEqual(first, second);
            Assert.Equal(plain, EncryptionUtil.DecryptBlob(first));
            Assert.Equal(plain, EncryptionUtil.DecryptBlob(second));
        }

        [Fact]
        public void EncryptBlob_WithAGivenIV_StartsWithItAndRepeats()
        {
            byte[] iv = new byte[16];
            for (int i = 0; i < iv.Length; i++)
                iv[i] = (byte)i;

            string encrypted = EncryptionUtil.EncryptBlob("text", iv);

            Assert.Equal(encrypted, EncryptionUtil.EncryptBlob("text", iv));
            byte[] bits = Convert.FromBase64String(encrypted);
            Assert.Equal(iv, new ArraySegment<byte>(bits, 0, 16));
            Assert.Equal(32, bits.Length);
        }

        [Fact]
        public void DecryptBlob_WithoutRoomForTheIV_Throws()
        {
            Assert.Throws<ArgumentException>(() => EncryptionUtil.DecryptBlob(Convert.ToBase64String(new byte[8])));
        }
    }
}
