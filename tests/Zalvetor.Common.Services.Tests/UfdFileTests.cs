using System;
using System.IO;
using System.Linq;
using Xunit;
using Zalvetor.Common.Services.Common.Ufd;

namespace Zalvetor.Common.Services.Tests
{
    public class UfdFileTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "UfdFileTests-" + Guid.NewGuid().ToString("N"));

        public UfdFileTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void WrittenUfdReadsBackWithItsDumpsPartsAndHashes()
        {
            var ufdPath = Path.Combine(_dir, "Phone.ufd");
            var image = new ImageData { Image = "Flash", Path = Path.Combine(_dir, "flash.bin"), UfdType = UfdType.Image, MD5 = "0a1b" };
            image.UfdSection.Add(new UfdProperty { Name = "Start", Value = "0x0" });
            var split = new ImageData
                {
                    Image = "Card",
                    Path = Path.Combine(_dir, "card.001") + UfdService.PARTS_SEPARATOR + Path.Combine(_dir, "card.002") + UfdService.PARTS_SEPARATOR,
                    IsSplit = true,
                    UfdType = UfdType.Zip
                };

            new UfdService().CreateUfdFile("Phone", "Acme One", "Boot loader", "Physical", new[] { image, split }, ufdPath);
            var ufd = new UfdFile(ufdPath);

            Assert.Equal("Phone", ufd.Device);
            Assert.Equal("Acme One", ufd.FullName);
            Assert.Equal("Boot loader", ufd.ExtractionMethod);
            Assert.Equal("Physical", ufd.ExtractionType);
            Assert.Equal("1.2", ufd.UfdVer);
            Assert.False(ufd.IsEncrypted);
            Assert.Null(ufd.SerialNumber);
            Assert.Equal(new[] { "Flash=flash.bin", "Card=card.001" }, ufd.Sections["Dumps"].Select(p => p.Name + "=" + p.Value));
            var type = ufd.Sections["flash"].Single(p => p.Name == "Type").Value;
            Assert.Equal(UfdType.Image, (UfdType)Enum.Parse(typeof(UfdType), type, true));
            Assert.Equal("0x0", ufd.Sections["Flash"].Single(p => p.Name == "Start").Value);
            Assert.Equal(new[] { "PartsCount=2", "Part1=card.001", "Part2=card.002" }, ufd.Sections["card.001"].Select(p => p.Name + "=" + p.Value));
            Assert.Equal("0a1b", ufd.Sections["MD5"].Single(p => p.Name == "flash.bin").Value);
            Assert.False(ufd.Sections.ContainsKey("SHA256"));
        }

        [Fact]
        public void ExtractionDetailsAreReadFromGeneralAndALineOutsideAnySectionIsCorrupt()
        {
            var path = Path.Combine(_dir, "a.ufd");
            File.WriteAllText(path, "; made by hand\r\n[General]\r\nSerialNumber = 1234\r\nIsEncrypted=True\r\nBackupPassword=a=b\r\n\r\n[DeviceInfo]\r\nIMEI=35\r\n");

            var ufd = new UfdFile(path);
            Assert.Equal("1234", ufd.SerialNumber);
            Assert.True(ufd.IsEncrypted);
            Assert.Equal("a=b", ufd.BackupPassword);
            Assert.Equal("35", ufd.Sections["DeviceInfo"].Single().Value);

            File.WriteAllText(path, "Device=Phone\r\n[General]\r\n");
            Assert.Throws<CorruptedUfdException>(() => new UfdFile(path));
            File.WriteAllText(path, "[General]\r\nno separator\r\n");
            Assert.Throws<CorruptedUfdException>(() => new UfdFile(path));
        }
    }
}
