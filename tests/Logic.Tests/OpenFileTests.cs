using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Text;
using Data;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.TelephonyModels;
using ICSharpCode.SharpZipLib.Zip;
using Logic.Services.Chain;
using Logic.Services.Configuration;
using Logic.Services.Engine;
using Logic.Services.FileLoad;
using Logic.Services.FileLoad.Loaders.UFD;
using Logic.Services.Plugins;
using Logic.Services.Reports;
using Logic.Services.TimeZone;
using Microsoft.Practices.Prism.Events;
using Plugins.FileLoad;
using Xunit;
using Zalvetor.Common.Services.Common.Ufd;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Services.Licensing;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;
using ApplicationService = Services.Application.ApplicationService;

// The services and the run path live in the static registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Logic.Tests
{
    /// <summary>
    /// Files opened as OpenFileCommand opens them (FileLoadService.LoadFile, then
    /// ChainService.GetChainWithPostChainPlugins, then the chain run) on the program's own output
    /// folder, 045's bin: its catalog, its tz database and its Plugins folder. Under the test runner
    /// the entry assembly is the runner, whose resources the reader's resource reads cannot reach:
    /// the application service is the one that reads the same files beside the exe.
    /// </summary>
    [Collection("Program")]
    public class OpenFileTests : IDisposable
    {
        internal static readonly string ProgramDir = Path.GetFullPath(Path.Combine(
            Path.GetDirectoryName(typeof(OpenFileTests).Assembly.Location), "..", "..", "..", "..", "UFEDReader", "bin", "Debug"));
        private static readonly Guid UfdrLoader = new Guid("9F46EBD2-70CB-11E1-9526-FC984824019B");
        private static readonly Guid BinaryLoader = new Guid("665bf293-313b-4ced-bbf3-c45dd625c50f");
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "OpenFileTests." + Guid.NewGuid().ToString("N"));

        public OpenFileTests()
        {
            Directory.CreateDirectory(_dir);
            // As 045's App.CreateServices and InitializeServices register them; the run folder is
            // the program's (ProgramFolder).
            ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
            ServiceManager.Register<ILicenseService>(() => ReaderLicenseService.Instance);
            ServiceManager.Register<ApplicationService>(() => new ApplicationService(false));
            ServiceManager.Register<ReportService>(() => new ReportService());
            // EngineService's constructor sets the Windows DLL search path (kernel32), which Mono
            // lacks: the engine is made without that call, with the Plugins folder it sets.
            var engine = (EngineService)FormatterServices.GetUninitializedObject(typeof(EngineService));
            typeof(EngineService).GetProperty("PluginsDirectory", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(engine, Path.Combine(ProgramDir, "Plugins"));
            ServiceManager.Register<EngineService>(() => engine);
            var catalogPath = new CatalogResolver().CatalogPath;
            ServiceManager.Register<ChainRepositoryService>(() => new ChainRepositoryService(string.Format(ChainRepositoryService.SQLITE_DB_CONNECTIONSTRING, catalogPath), false, false));
            TimeZoneService.Initialize();
            // FileLoadService.Initialize scans every loaded assembly for loaders; under Mono that
            // scan stops at UfdLoader's WPF lambdas. The binary loader (.ufdr, .xml, raw dumps) is
            // registered as Initialize registers it: one instance for each of its descriptors.
            var type = typeof(FileLoadService).Assembly.GetType("Logic.Services.FileLoad.Loaders.Binary.BinaryFileLoader");
            var loader = PluginsService.LoadPlugin<IFileLoader>(type);
            var loaders = type.GetCustomAttributes(typeof(FileLoaderAttribute), true).Cast<FileLoaderAttribute>().Select(a =>
                new FileLoaderDescriptor(loader, a.Name, a.FileExtensions, a.Guid, a.Priority, a.LicenseFeatureName, a.AvailableInViewer, a.IsRealLoader));
            typeof(FileLoadService).GetField("_fileLoaders", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, loaders.ToArray());
        }

        public void Dispose()
        {
            ServiceManager.Get<ChainRepositoryService>().Dispose();
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// ChainService.RunChain runs the chain so, around WPF's message box that Mono lacks.
        /// </summary>
        private static ProjectState Open(string path, Guid loader, bool isReport)
        {
            var project = FileLoadService.LoadFile(path, loader);
            var chainDefinition = ChainService.GetChainWithPostChainPlugins(project, !isReport);
            var chain = new Chain(chainDefinition.CopyEntity());
            chain.Init(project.DataStore, new Data.Core.Parameters(), new Data.Core.Environment());
            chain.Run();
            return project;
        }

        private static string Field(string name, string type, string value)
        {
            return "<field name=\"" + name + "\" type=\"" + type + "\"><value type=\"" + type + "\"><![CDATA[" + value + "]]></value></field>";
        }

        private static string Model(string type, params string[] fields)
        {
            return "<model type=\"" + type + "\" id=\"" + Guid.NewGuid() + "\" deleted_state=\"Intact\" decoding_confidence=\"High\">" + string.Concat(fields) + "</model>";
        }

        private string WriteReport(string extractionData)
        {
            string report = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<project id=\"" + Guid.NewGuid() + "\" name=\"Case 9\" reportVersion=\"4.5.0.0\" xmlns=\"http://report.test/schema\">" +
                "<metadata section=\"Additional Fields\"><item name=\"UFED_PA_Version\"><![CDATA[1.0]]></item></metadata>" +
                "<metadata section=\"Extraction Data\">" + extractionData + "</metadata>" +
                "<metadata section=\"Device Info\"><item name=\"IMEI\"><![CDATA[356938035643809]]></item></metadata>" +
                "<decodedData>" +
                "<modelType type=\"Contact\">" + Model("Contact", Field("Name", "String", "Alice")) + "</modelType>" +
                "<modelType type=\"SMS\">" + Model("SMS", Field("Body", "String", "see you at 5"),
                    Field("TimeStamp", "TimeStamp", "2014-06-01T08:00:00+00:00")) + "</modelType>" +
                "<modelType type=\"Call\">" + Model("Call", Field("Type", "CallType", "Incoming")) + "</modelType>" +
                "</decodedData>" +
                "<taggedFiles><file fs=\"Phone\" path=\"/DCIM/a.jpg\" size=\"8\" id=\"" + Guid.NewGuid() + "\" embedded=\"false\">" +
                "<metadata section=\"File\"><item name=\"Local Path\"><![CDATA[files\\Image\\a.jpg]]></item></metadata></file></taggedFiles>" +
                "</project>";
            string packed = Path.Combine(_dir, "case.ufdr");
            using (var zip = new ZipOutputStream(File.Create(packed)))
            {
                foreach (var entry in new[] { Tuple.Create("report.xml", report), Tuple.Create("files/Image/a.jpg", "JPEGDATA") })
                {
                    zip.PutNextEntry(new ZipEntry(entry.Item1) { CompressionMethod = CompressionMethod.Stored });
                    var bytes = Encoding.UTF8.GetBytes(entry.Item2);
                    zip.Write(bytes, 0, bytes.Length);
                }
            }
            return packed;
        }

        [Fact]
        public void AReportPackageIsDecodedByTheReportChainOfTheProgramsCatalogAndPlugins()
        {
            var project = Open(WriteReport(""), UfdrLoader, true);

            Assert.Equal("REPORT", project.Device);
            Assert.Equal("Case 9", project.Name);
            var store = project.DataStore;
            Assert.Equal("356938035643809", store.DeviceInfo["IMEI"]);
            Assert.Equal("Alice", store.Models.GetCollection<Contact>().Single().Name.Value);
            Assert.Equal("see you at 5", store.Models.GetCollection<SMS>().Single().Body.Value);
            Assert.Equal(CallType.Incoming, store.Models.GetCollection<Call>().Single().Type.Value);
            Assert.Equal("JPEGDATA", new StreamReader(store.FileSystems["Phone"].GetByPath("DCIM/a.jpg").Data).ReadToEnd());
            // The reader reads the same catalog from the program's resources.
            var resources = new ResourceManager("UFEDReader.Properties.Resources", Assembly.LoadFrom(Path.Combine(ProgramDir, "UFEDReader.exe")));
            Assert.Equal(File.ReadAllBytes(Path.Combine(ProgramDir, "defaultCatalog.s3db")), (byte[])resources.GetObject("defaultCatalog"));
        }

        [Fact]
        public void AReportWithATimeZoneIsReadInThatZoneOfTheProgramsTzDatabase()
        {
            var project = Open(WriteReport("<item name=\"Time zone settings (ID)\"><![CDATA[Europe/Berlin]]></item>"), UfdrLoader, true);

            var zone = project.DataStore.TimeZoneInfo;
            Assert.Equal("Europe/Berlin", zone.Id);
            var sent = project.DataStore.Models.GetCollection<SMS>().Single().TimeStamp.Value.Value;
            Assert.Equal(new DateTimeOffset(2014, 6, 1, 10, 0, 0, TimeSpan.FromHours(2)), TimeZoneInfo.ConvertTime(sent, zone));
            Assert.Equal(TimeSpan.FromHours(1), TimeZoneInfo.ConvertTime(new DateTimeOffset(2014, 1, 1, 8, 0, 0, TimeSpan.Zero), zone).Offset);
        }

        [Fact]
        public void ARawDumpOpenedAfterAReportKeepsItsOwnDeviceAndNamesItsImage()
        {
            Open(WriteReport(""), UfdrLoader, true);
            string dump = Path.Combine(_dir, "phone.bin");
            File.WriteAllBytes(dump, new byte[512]);

            var project = FileLoadService.LoadFile(dump, BinaryLoader);

            Assert.Equal("BINARY", project.Device);
            Assert.Equal("Image", project.DataStore.Images.Single().Name);
        }

        /// <summary>
        /// UfdLoader.LoadFile itself shows WPF message boxes, which Mono lacks: the hashes are read
        /// as LoadUfd reads them, for the dump that the .ufd names beside it.
        /// </summary>
        [Fact]
        public void TheHashesThatAUfdGivesItsDumpReachTheDumpsImage()
        {
            string dump = Path.Combine(_dir, "phone.bin");
            File.WriteAllBytes(dump, new byte[16]);
            string ufd = Path.Combine(_dir, "phone.ufd");
            File.WriteAllText(ufd, "[Dumps]\r\nPhone=phone.bin\r\n[SHA256]\r\nphone.bin=ABCD\r\n");
            var ufdFile = new UfdFile(ufd);
            var project = new ProjectState(Guid.NewGuid());
            var dumpEntry = ufdFile.Sections["Dumps"].Single();
            project.DataStore.Images.Add(new Data.Files.Image(dumpEntry.Name, Path.Combine(_dir, dumpEntry.Value))
            {
                Memory = new Data.Memory.MemoryNode(dumpEntry.Name, new[] { new Utils.Streams.Chunk(File.OpenRead(dump), 0, 16) })
            });

            UfdLoader.ReadHashes(project.DataStore.Images, ufdFile.Sections, dumpEntry.Value, Path.Combine(_dir, dumpEntry.Value));

            var image = project.DataStore.Images.Single();
            Assert.Equal("ABCD", image.MetaData["SHA256"]);
            Assert.Equal(new[] { "ABCD" }, image.ImageHashes.Select(h => h.SourceHashValue));
        }
    }
}
