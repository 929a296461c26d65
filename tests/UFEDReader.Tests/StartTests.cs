using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using Logic.Services.Cleanup;
using Services.Application;
using Services.IsolatedStorage;
using Services.Licensing;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;

namespace UFEDReader.Tests
{
    /// <summary>
    /// The program's own assembly, as ApplicationService reads it when the program is the entry
    /// assembly (its WPF start cannot run under Mono, so the test host is the entry assembly here).
    /// </summary>
    public class StartTests
    {
        private static readonly string OutputFolder = Path.GetDirectoryName(typeof(StartTests).Assembly.Location);
        private static readonly Assembly Reader = Assembly.LoadFrom(Path.Combine(OutputFolder, "UFEDReader.exe"));

        [Fact]
        public void ExitCleanupLeavesOtherProgramsFoldersInTempAlone()
        {
            // ApplicationService.Product and Version, which name the isolated folder and the window title.
            var product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(Reader, typeof(AssemblyProductAttribute));
            Assert.False(string.IsNullOrEmpty(product.Product));
            Assert.NotEqual(new Version(0, 0, 0, 0), Reader.GetName().Version);

            // As CreateServices registers them.
            ServiceManager.Register<ILicenseService>(() => ReaderLicenseService.Instance);
            ServiceManager.Register(() => new ApplicationService(true));
            string foreign = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Foreign." + Guid.NewGuid().ToString("N"))).FullName;
            Assert.True(Directory.Exists(IsolatedStorageService.CreateIsolatedPath("Session").Path));

            new CleanupService().CleanupOnApplicationClose();

            Assert.True(Directory.Exists(foreign));
            Directory.Delete(foreign);
        }

        [Fact]
        public void TheReaderListsTheLanguagesOfTheLanguagesFile()
        {
            // As ApplicationService.GetObjectFromApplicationResources reads the program's resources.
            var resources = new ResourceManager(Reader.GetName().Name + ".Properties.Resources", Reader);
            var fromResource = XDocument.Parse((string)resources.GetObject("languages")).Root.Elements("Language");
            var fromFile = XDocument.Load(Path.Combine(OutputFolder, "Localization", "languages.xml")).Root.Elements("Language");

            Assert.NotEmpty(fromResource);
            Assert.Equal(fromFile.Select(l => l.ToString()), fromResource.Select(l => l.ToString()));
        }

        [Fact]
        public void TheReaderCarriesItsManualAsAPdf()
        {
            // The name HelpCommandTrigger builds from READER_MANUAL_FILENAME, in the resources it reads.
            var resources = new ResourceManager("UFEDReader.Properties.Resources", Reader);
            var manual = (byte[])resources.GetObject(Path.GetFileNameWithoutExtension("UFEDReader_Manual.pdf").Replace(".", "_"));

            Assert.Equal(1, new iTextSharp.text.pdf.PdfReader(manual).NumberOfPages);
        }
    }
}
