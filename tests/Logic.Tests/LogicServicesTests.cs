using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Data;
using Data.Files;
using Data.Memory;
using Data.Models;
using Data.Store;
using Data.Tags;
using Logic.Services.Activation;
using Logic.Services.BitDefender;
using Logic.Services.FileSave;
using Logic.Services.ImageVerify;
using Logic.Services.Reports;
using Microsoft.Practices.Prism.Events;
using Utils.Streams;
using Utils.Types;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Common.Ufd;
using Zalvetor.Common.Services.Interfaces.Licensing;

namespace Logic.Tests
{
    [Collection("Program")]
    public class LogicServicesTests
    {
        private static ProjectState NewProject()
        {
            if (ServiceManager.Get<IEventAggregator>() == null)
                ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
            return new ProjectState(Guid.NewGuid());
        }

        private static Node FileWith(string name, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            var file = Node.CreateFile();
            file.Name = name;
            file.Data = new MemoryRange(new Chunk(new MemoryStream(bytes), 0, bytes.Length));
            return file;
        }

        [Fact]
        public void FileSaveCopiesANodeToItsTempFileOnceAndNamesDuplicatesApart()
        {
            var node = FileWith("report.txt", "hello world");

            var path = FileSaveService.EnsureDataInTempFile(node, "Tests");
            try
            {
                Assert.Equal("report.txt", Path.GetFileName(path));
                Assert.Equal("hello world", File.ReadAllText(path));
                var written = File.GetLastWriteTimeUtc(path);

                Assert.Equal(path, FileSaveService.EnsureDataInTempFile(node, "Tests"));
                Assert.Equal(written, File.GetLastWriteTimeUtc(path));
                Assert.False(FileSaveService.IsWorking(node.Data.Unique));

                var folder = Path.GetDirectoryName(path);
                Assert.Equal("report(2).txt", Path.GetFileName(FileSaveService.CreateDuplicateName(folder, "report.txt")));
                Assert.Equal("other.txt", Path.GetFileName(FileSaveService.CreateDuplicateName(folder, "other.txt")));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }

        [Fact]
        public void MalwareScanGoesThroughEveryFileFindsNothingWithoutTheEngineAndMarksTheFileSystemsScanned()
        {
            var project = NewProject();
            var fileSystem = new FileSystem("Data");
            fileSystem.Children.Add(FileWith("a.exe", "MZ......"));
            fileSystem.Children.Add(FileWith("b.txt", "text"));
            project.DataStore.FileSystems.Add(fileSystem);
            var progress = new List<Tuple<int, int>>();

            var found = BitDefenderService.ScanProject(project, CancellationToken.None, (done, total) => progress.Add(Tuple.Create(done, total)));

            Assert.Empty(found);
            Assert.Empty(project.DataStore.InfectedFiles);
            Assert.Contains(fileSystem, project.DataStore.ScannedFileSystems);
            Assert.Equal(new[] { Tuple.Create(1, 2), Tuple.Create(2, 2) }, progress);
            Assert.False(BitDefenderService.IsScanning);
            Assert.False(BitDefenderService.UpdateSignatures("signatures.bin"));

            var cancelled = new CancellationTokenSource();
            cancelled.Cancel();
            Assert.Throws<OperationCanceledException>(() => BitDefenderService.ScanProject(project, cancelled.Token));
            Assert.False(BitDefenderService.IsScanning);
        }

        private class FakeLicense : ILicenseService
        {
            private readonly string _id;

            public FakeLicense(string id)
            {
                _id = id;
            }

            public bool IsFeatureAllowed(string feature) { return false; }
            public bool IsFeatureExpired(string featureName) { return true; }
            public List<string> LicenseFeaturesNeededForFeature(string featureName) { return new List<string>(); }
            public bool IsLicenseWindowOpen() { return false; }
            public void RegisterWeakEvent(IWeakEventListener listener) { }
            public void VerifyLicense() { }
            public string GetLicenseID() { return _id; }
        }

        [Fact]
        public void LicenseDetailsNameTheLicenseOrSayThereIsNone()
        {
            ServiceManager.Register<ILicenseService>(() => new FakeLicense("LIC-42"));
            Assert.EndsWith(": LIC-42", ActivationService.GetLicenseDetails());

            ServiceManager.Register<ILicenseService>(() => new FakeLicense(null));
            Assert.Equal(Common.Resources.ResourceService.GetString("NoValidLicenseFound"), ActivationService.GetLicenseDetails());

            bool shown = false;
            ActivationService.ShowLicenseWindowAction = () => shown = true;
            ActivationService.ShowLicenseWindowAction();
            Assert.True(shown);
            ActivationService.ShowLicenseWindowAction = null;
            Assert.NotNull(ActivationService.ShowLicenseWindowAction);
        }

        [Fact]
        public void ManualEvidenceIsGroupedByKindMediaAndModelWithoutTheExcludedFiles()
        {
            var project = NewProject();
            var service = new ReportService();
            var evidence = project.DataStore.ManualEvidence;
            Func<ManualEvidenceType, string, string, bool, ManualEvidence> add = (kind, media, model, excluded) =>
            {
                var node = FileWith(Guid.NewGuid().ToString("N") + ".jpg", "photo");
                var item = new ManualEvidence(kind, node, model, "note", media, TimeSpan.Zero, new TimeStamp(DateTimeOffset.Now), null);
                evidence[kind].Add(item);
                service.ExclusionManager.SetExcluded(node.Id, excluded);
                return item;
            };
            var photo = add(ManualEvidenceType.Camera, MediaTags.Image, null, false);
            add(ManualEvidenceType.Camera, MediaTags.Image, null, true);
            var contacts = add(ManualEvidenceType.Camera, MediaTags.Image, "Contact", false);
            var video = add(ManualEvidenceType.Phone, MediaTags.Video, null, false);

            var groups = service.GenerateManualEvidenceGroups(project).ToList();

            Assert.Equal(3, groups.Count);
            Assert.Equal(new[] { photo.Node }, groups[0].Select(n => n.Node));
            Assert.Null(groups[0].ModelType);
            Assert.Equal(typeof(Data.Models.ContactModels.Contact), groups[1].ModelType);
            Assert.Same(contacts, groups[1].Single().ManualEvidence);
            Assert.Equal(ManualEvidenceType.Phone, groups[2].EvidenceType);
            Assert.Equal(MediaTags.Video, groups[2].FileType);
            Assert.Same(video.Node, groups[2].Single().Node);
            Assert.NotEqual(groups[0].Name, groups[1].Name);
            Assert.Contains(Common.Resources.ResourceService.GetString("DataModelsContactPlural"), groups[1].Name);

            var set = new ReportBase.ReportSet.Set(project, groups.Cast<ReportBase.ReportSet.ISetGroup>());
            groups[1].Active = false;
            Assert.Equal(new[] { groups[0], groups[2] }, set.ActiveManualEvidenceGroups);
        }

        [Fact]
        public void ImageVerifierCalculatesEachRecordedHashOfTheImagesThatHaveOne()
        {
            var bytes = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            var image = new Image("phone", "missing.bin") { Memory = new MemoryNode("phone", new[] { new Chunk(new MemoryStream(bytes), 0, bytes.Length) }) };
            string md5, sha;
            using (var algorithm = System.Security.Cryptography.MD5.Create())
                md5 = BitConverter.ToString(algorithm.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
            using (var algorithm = System.Security.Cryptography.SHA256.Create())
                sha = BitConverter.ToString(algorithm.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
            image.ImageHashes.Add(new ImageHash(HashFunction.MD5, md5));
            image.ImageHashes.Add(new ImageHash(HashFunction.SHA256, "0000"));
            var unhashed = new Image("sim", "sim.bin") { Memory = new MemoryNode("sim", new[] { new Chunk(new MemoryStream(new byte[5000]), 0, 5000) }) };
            var progress = new List<int>();

            var verifier = new ImageVerifier(new[] { image, unhashed });
            verifier.ProgressChanged += (s, e) => progress.Add(e.Current);
            Assert.Equal(2, verifier.DumpSize);
            verifier.Verify();

            Assert.Equal(md5, image.ImageHashes[0].CalculatedHashValue);
            Assert.Equal(sha, image.ImageHashes[1].CalculatedHashValue);
            Assert.Equal(VerificationState.Verified, image.ImageHashes[0].VerificationStatus);
            Assert.NotEqual(VerificationState.Verified, image.ImageHashes[1].VerificationStatus);
            Assert.Equal(2, progress.Last());
        }
    }
}
