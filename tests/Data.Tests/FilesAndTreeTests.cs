using System;
using System.IO;
using System.Linq;
using Data.Files;
using Data.Models;
using Data.Reporting;
using Data.Store;
using Xunit;

namespace Data.Tests
{
    public class CategorizationTests
    {
        private static SMS Sms(string folder, string source, DeletedState deleted)
        {
            var sms = new SMS { Deleted = deleted };
            sms.Folder.Value = folder;
            sms.Source.Value = source;
            return sms;
        }

        [Fact]
        public void RecordsAreGroupedByTheirCategorizingPropertiesWithCountsAtEveryLevel()
        {
            var messages = new[]
            {
                Sms("Inbox", "SIM", DeletedState.Intact),
                Sms("Inbox", "Phone", DeletedState.Deleted),
                Sms("Inbox", "Phone", DeletedState.Intact),
                Sms("Sent", "Phone", DeletedState.Intact)
            };

            var tree = PropertiesCategorizationManager.Categorize(messages, typeof(SMS));

            Assert.Equal(new[] { "Folder", "Source" }, PropertiesCategorizationManager.GetCategorizingPropertyName(typeof(SMS)));
            var inbox = tree.Children.Single(c => c.GroupKey == "Inbox");
            Assert.Equal(3, inbox.ItemsCount);
            Assert.Equal(1, inbox.DeletedItemsCount);
            var phone = inbox.Children.Single(c => c.GroupKey == "Phone");
            Assert.Equal(2, phone.Value.Count);
            Assert.Equal("SMS_Inbox_Phone", phone.GroupFieldName);
            Assert.Equal(new[] { 1, 1, 2 }, PropertiesCategorizationManager.GetAllGroups(messages).Select(g => g.ItemsCount).OrderBy(c => c));
        }
    }

    public class UfdxFileTests
    {
        [Fact]
        public void TheIndexGivesTheDeviceAndEachExtractionWithItsEvidenceKind()
        {
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path,
                    "<Ufdx xmlns=\"urn:x\"><DeviceInfo Vendor=\"Acme\" Model=\"P1\"/>" +
                    "<Extractions><Extraction TransferType=\"Physical\" Path=\"a\\dump.ufd\"/>" +
                    "<Extraction TransferType=\"PhoneEvidence\" Path=\"b\\photos.ufd\"/>" +
                    "<Extraction TransferType=\"CameraEvidence\" Path=\"c.ufd\"/></Extractions></Ufdx>");

                var index = new UfdxFile(path);

                Assert.Equal("Acme", index.Vendor);
                Assert.Equal("P1", index.Model);
                Assert.Equal(new[] { "a\\dump.ufd", "b\\photos.ufd", "c.ufd" }, index.Extractions.Select(e => e.RelativePath));
                Assert.Equal(new ManualEvidenceType?[] { null, ManualEvidenceType.Phone, ManualEvidenceType.Camera }, index.Extractions.Select(e => e.EvidenceType));
                Assert.False(index.Extractions[0].IsEvidence);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }

    public class ReportMetaDataTests
    {
        [Fact]
        public void TheTrailerAppendedToAReportIsReadBackEvenWithBytesAfterIt()
        {
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
                var written = new ReportMetaData { CreatedByProduct = ReportMetaData.Product.UFED_Reader, IsGeneratedFromReport = true };
                written.AppendToFile(path);
                Assert.Equal(3 + 12 + 4, new FileInfo(path).Length);

                var read = ReportMetaData.ReadFromReportFile(path, 0);
                Assert.Equal(1, read.Version);
                Assert.Equal(written.ReportCreateDateTime, read.ReportCreateDateTime);
                Assert.True(read.IsGeneratedFromReport);
                Assert.Equal(ReportMetaData.Product.UFDRVerifier, read.CreatedByProduct);

                using (var file = new FileStream(path, FileMode.Append))
                    file.Write(new byte[5], 0, 5);
                Assert.Equal(ReportMetaData.Product.UFED_Reader, ReportMetaData.ReadFromReportFile(path, 5).CreatedByProduct);
                Assert.Null(ReportMetaData.ReadFromReportFile(path + ".missing", 0));
                Assert.Equal("Unknown Product", ReportMetaData.GetProductDescriptionString(ReportMetaData.Product.Unknown));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
