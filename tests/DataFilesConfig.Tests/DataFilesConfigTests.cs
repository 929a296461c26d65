using System;
using System.IO;
using System.Linq;
using System.Text;
using DataFilesConfig.DataFiles;
using DataFilesConfig.DataSignature;
using Services.Configuration;
using Xunit;

namespace DataFilesConfig.Tests
{
    public class DataFilesConfigTests
    {
        private static readonly object _sync = new object();
        private static bool _ready;

        /// <summary>
        /// The settings store lives in the user's application data folder, which Mono reads from
        /// XDG_CONFIG_HOME: a fresh temporary one per run.
        /// </summary>
        public DataFilesConfigTests()
        {
            lock (_sync)
            {
                if (_ready)
                    return;
                ProgramInstallation.Create();
                _ready = true;
            }
        }

        [Fact]
        public void DefaultSignaturesAreSavedToTheSettingsStoreAndLoadedBackUnderTheirDataFiles()
        {
            var config = ConfigurationService.GetSection<DataFilesConfiguration>();
            var model = new DataFilesViewModel(config);
            // Nothing stored yet: the built-in data files, kept in memory only.
            Assert.Equal(8, model.DataFiles.Count);
            Assert.Empty(config.DataFiles);
            var images = model.DataFiles.Values.Single(d => d.TagAs == "Image");
            Assert.Equal(new[] { "*.jpg", "*.jpeg", "*.gif", "*.png", "*.bmp" }, images.Extensions);
            images.Signatures.Add(new Signature { Name = "JPG with footer", Header = DataFilesViewModel.JpgHeader, Footer = DataFilesViewModel.JpgFooter, MaxHeaderOffset = 16, Active = false });

            model.SaveChanges();
            Assert.True(config.IsDataFilesConfigDirty);
            ConfigurationService.Save();

            var stored = new DataFilesConfiguration();
            stored.InitializeProperties(true);
            var loaded = new DataFilesViewModel(stored);
            Assert.Equal(model.DataFiles.Keys.OrderBy(k => k), loaded.DataFiles.Keys.OrderBy(k => k));
            var loadedImages = loaded.DataFiles[images.EntryId];
            Assert.Equal("Image", loadedImages.TagAs);
            Assert.Equal(images.Extensions, loadedImages.Extensions);
            Assert.Equal(new[] { "JPG Files", "PNG Files", "BMP Files", "GIF Files", "JPG with footer" }, loadedImages.Signatures.Select(s => s.Name));
            var jpg = loadedImages.Signatures.Last();
            Assert.Equal(@"\xFF\xD9", jpg.Footer);
            Assert.Equal(16, jpg.MaxHeaderOffset);
            Assert.False(jpg.Active);
            Assert.Equal("SQLite", loaded.DataFiles.Values.Single(d => d.TagAs == "Database").Signatures.Single().Header);
        }

        private static DataSignatureDescriptor Descriptor(string header, string footer, int headerOffset = 0, int footerOffset = 0)
        {
            return new DataSignatureDescriptor
            {
                Header = header == null ? null : DataSignatureService.AssembleSignature(header),
                Footer = footer == null ? null : DataSignatureService.AssembleSignature(footer),
                HeaderMaxOffset = headerOffset,
                FooterMaxOffset = footerOffset,
            };
        }

        private static bool Match(byte[] data, DataSignatureDescriptor descriptor, out DataSignatureMatchResult result)
        {
            return DataSignatureService.MatchSignature(new MemoryStream(data), descriptor, out result);
        }

        [Fact]
        public void DataMatchesASignatureWhenItsHeaderAndFooterLieWithinTheirOffsets()
        {
            byte[] jpeg = { 0x00, 0x00, 0xFF, 0xD8, 0x11, 0x22, 0xFF, 0xD9, 0x00 };
            DataSignatureMatchResult result;

            Assert.True(Match(jpeg, Descriptor(DataFilesViewModel.JpgHeader, DataFilesViewModel.JpgFooter, 4, 2), out result));
            // From the header to the end, less the footer's distance from the end.
            Assert.Equal(2, result.Offset);
            Assert.Equal(6, result.Length);

            Assert.False(Match(jpeg, Descriptor(DataFilesViewModel.JpgHeader, DataFilesViewModel.JpgFooter, 2, 2), out result));
            Assert.Null(result);
            Assert.False(Match(jpeg, Descriptor(DataFilesViewModel.JpgHeader, DataFilesViewModel.JpgFooter, 4, 1), out result));

            byte[] mp4 = Encoding.ASCII.GetBytes("\0\0\0\u0018ftypisom");
            Assert.True(Match(mp4, Descriptor(DataFilesViewModel.Mp4Header, null), out result));
            // Escaped '\' and '?' match themselves; "\x?1" and "\xB?" each fix one half of a byte.
            Assert.True(Match(new byte[] { 0x5C, 0x3F, 0x41, 0xB7, 0x00 }, Descriptor(@"\\\?\x?1\xB?", null), out result));
            Assert.False(Match(new byte[] { 0x5C, 0x3F, 0x42, 0xB7, 0x00 }, Descriptor(@"\\\?\x?1\xB?", null), out result));
        }

        [Fact]
        public void DataHoldingJustTheHeaderAndTheFooterMatches()
        {
            DataSignatureMatchResult result;
            Assert.True(Match(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, Descriptor(DataFilesViewModel.JpgHeader, DataFilesViewModel.JpgFooter), out result));
            Assert.Equal(4, result.Length);
        }

        [Fact]
        public void SignatureTextIsCheckedAndWrittenBackFromItsElements()
        {
            Assert.True(DataSignatureService.CheckSignature(@"\x89PNG?\x?A"));
            Assert.False(DataSignatureService.CheckSignature(string.Empty));
            Assert.Equal(3, Assert.Throws<DataSignatureAssembleException>(() => DataSignatureService.AssembleSignature(@"\xFG")).ErrorIndex);
            Assert.Equal(3, Assert.Throws<DataSignatureAssembleException>(() => DataSignatureService.AssembleSignature(@"AB\")).ErrorIndex);
            Assert.Equal(1, Assert.Throws<DataSignatureAssembleException>(() => DataSignatureService.AssembleSignature("A\u00E9")).ErrorIndex);

            var part = DataSignatureService.AssembleSignature(@"\xff\x?0?\\");
            Assert.Equal(8 + 8 + 8 + 8, part.GetSignatureBitsLength);
            Assert.Equal(@"\xFF\x?0?\\", part.StringRepresentation);

            part.StringRepresentation = @"\x1";
            Assert.False(part.IsValid);
            Assert.Equal(32, part.GetSignatureBitsLength);
            part.StringRepresentation = "GIF8";
            Assert.True(part.IsValid);
            Assert.Equal(32, part.GetSignatureBitsLength);
            Assert.Equal("GIF8", ToText(part));

            var descriptor = DataSignatureService.CreateDefaultDataSignature();
            Assert.Equal(@"\xDE\xAD", ToText(descriptor.Header));
            Assert.Equal(descriptor, descriptor.CloneDeep());
            Assert.NotSame(descriptor.Header, descriptor.CloneDeep().Header);
        }

        private static string ToText(DataSignaturePart part)
        {
            return string.Concat(part.SignatureElements.Select(e => e.StringRepresentation));
        }
    }
}
