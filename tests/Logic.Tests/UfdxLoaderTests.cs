using System;
using System.IO;
using Logic.Services.FileLoad.Loaders.UFD;
using Xunit;
using Zalvetor.Common.Services.Common.Ufd;

namespace Logic.Tests
{
    [Collection("Program")]
    public class UfdxLoaderTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "logic-ufdx-" + Guid.NewGuid().ToString("N"));

        public UfdxLoaderTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string WriteBundle(string name, string content)
        {
            var path = Path.Combine(_folder, name);
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void ABundleIsLoadableOnlyWhenItsIndexListsExtractions()
        {
            var loader = new UfdxLoader();

            Assert.True(loader.CanLoad(WriteBundle("phone.ufdx",
                "<Bundle><DeviceInfo Vendor=\"Acme\" Model=\"One\" />" +
                "<Extraction TransferType=\"Physical\" Path=\"dump/image.ufd\" />" +
                "<Extraction TransferType=\"CameraEvidence\" Path=\"camera/photos.ufd\" /></Bundle>")));
            Assert.False(loader.CanLoad(WriteBundle("empty.ufdx", "<Bundle><DeviceInfo Vendor=\"Acme\" Model=\"One\" /></Bundle>")));
            Assert.False(loader.CanLoad(WriteBundle("broken.ufdx", "<Bundle><Extraction")));
            Assert.False(loader.CanLoad(WriteBundle("nopath.ufdx", "<Bundle><Extraction TransferType=\"Physical\" /></Bundle>")));
        }

        [Fact]
        public void ABundleOfEvidenceOnlyGivesNoProject()
        {
            var path = WriteBundle("evidence.ufdx",
                "<Bundle><Extraction TransferType=\"PhoneEvidence\" Path=\"phone/evidence.ufd\" /></Bundle>");

            Assert.Throws<LoaderException>(() => new UfdxLoader().LoadFile(path, null));
        }
    }
}
