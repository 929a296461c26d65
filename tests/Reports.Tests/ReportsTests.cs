using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Data;
using Data.Files;
using Data.Memory;
using Data.Models;
using Data.Store;
using Logic.Services.Reports;
using Microsoft.Practices.Prism.Events;
using ReportBase;
using ReportBase.ReportSet;
using Reports.XmlReport;
using ReportReader;
using Utils.Streams;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;
using ApplicationService = Services.Application.ApplicationService;

// The event aggregator, the report and application services live in the static registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Reports.Tests
{
    public partial class ReportsTests : IDisposable
    {
        private static readonly object _sync = new object();
        private static bool _ready;
        private readonly string _dir;

        /// <summary>
        /// The settings store lives in the user's application data folder, which Mono reads from
        /// XDG_CONFIG_HOME: a fresh temporary one per run.
        /// </summary>
        public ReportsTests()
        {
            lock (_sync)
            {
                if (!_ready)
                {
                    ProgramInstallation.Create();
                    ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
                    ServiceManager.Register<ReportService>(() => new ReportService());
                    ServiceManager.Register<ApplicationService>(() => new ApplicationService(true));
                    ServiceManager.Register<Zalvetor.Common.Services.Interfaces.IZipService>(() => new Zalvetor.Common.Services.Common.Zip.ZipService());
                    MultipleReport.MultipleReportHelper.RegisterReports();
                    _ready = true;
                }
            }
            _dir = Path.Combine(Path.GetTempPath(), "Reports.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// A case with one SMS and one tagged photo.
        /// </summary>
        private static ProjectState NewCase(out SMS sms, out Node photo)
        {
            var project = new ProjectState(Guid.NewGuid()) { Name = "Case 12" };
            var store = project.DataStore;

            var fileSystem = new FileSystem("Phone");
            var folder = Node.CreateDirectory();
            folder.Name = "DCIM";
            photo = Node.CreateFile();
            photo.Name = "a.jpg";
            var bytes = Encoding.ASCII.GetBytes("JPEGDATA");
            photo.Data = new MemoryNode("a.jpg", new[] { new Chunk(new MemoryStream(bytes), 0, bytes.Length) });
            photo.Tags.Add("Image");
            folder.Children.Add(photo);
            fileSystem.Children.Add(folder);
            store.FileSystems.Add(fileSystem);
            // The tags service lists the tagged files of a loaded project's store.
            ((TaggedFiles)store.TaggedFiles).Tag(photo, "Image");

            sms = new SMS();
            sms.Body.Value = "see you at 5";
            sms.Status.Value = MessageStatus.Sent;
            sms.Parties.Add(new Party("+15550001", PartyRole.From));
            store.Models.Add(sms);
            return project;
        }

        private static Set NewSet(ProjectState project, SMS sms, Node photo)
        {
            return new Set(project, new ISetGroup[]
            {
                new SetGroup<SMS>("SMS", new[] { sms }, 1),
                new TaggedNodeGroup("Image", new[] { photo }, 1, 0)
            }) { CalculateMd5 = true };
        }

        /// <summary>
        /// The page contents of a PDF, where its texts stand.
        /// </summary>
        private static string PdfText(string path)
        {
            var reader = new iTextSharp.text.pdf.PdfReader(path);
            return string.Concat(Enumerable.Range(1, reader.NumberOfPages).Select(p => Encoding.GetEncoding(1252).GetString(reader.GetPageContent(p))));
        }

        private static string ReadAll(Stream stream)
        {
            stream.Position = 0;
            return new StreamReader(stream, Encoding.ASCII).ReadToEnd();
        }

        [Fact]
        public void AnXmlReportIsReadBackByTheReportReaderWithItsModelsAndFiles()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            var report = new XmlReport.XmlReport { TargetPath = _dir, FileName = "report", Set = NewSet(project, sms, photo), IsSingleReport = true };

            report.Save();

            Assert.False(report.IsFailed, report.ErrorMessage);
            var xml = Path.Combine(_dir, "report.xml");
            Assert.Equal(xml, report.ReportFilePaths.Single());
            // The tagged file was copied beside the report, under its tag.
            Assert.Equal("JPEGDATA", File.ReadAllText(Path.Combine(_dir, "files", "Image", "a.jpg")));

            var read = new ProjectState(Guid.NewGuid()) { FilePath = xml };
            var reader = new PAReportReader();
            reader.Init(read.DataStore, null, null);
            reader.Run();

            Assert.Equal("Case 12", read.DataStore.ProjectState.Name);
            var readSms = read.DataStore.Models.GetCollection<SMS>().Single();
            Assert.Equal("see you at 5", readSms.Body.Value);
            Assert.Equal(MessageStatus.Sent, readSms.Status.Value);
            Assert.Equal("+15550001", readSms.Parties.Single().Identifier.Value);
            var readPhoto = read.DataStore.FileSystems["Phone"].GetByPath("DCIM/a.jpg");
            Assert.Equal(photo.Id, readPhoto.Id);
            Assert.Equal(new[] { "Image" }, readPhoto.Tags);
            Assert.Equal("JPEGDATA", ReadAll(readPhoto.Data));
        }
    
        [Fact]
        public void AnExcelReportHoldsASheetPerModelTypeWithItsRows()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            var report = new NewExcelReport.NewExcelReport
            {
                TargetPath = _dir, FileName = "report", Set = NewSet(project, sms, photo),
                ReportInfo = new ReportInfoAttribute("Excel", "excel")
            };

            report.Save();

            Assert.False(report.IsFailed, report.ErrorMessage);
            var path = Path.Combine(_dir, "report.xlsx");
            Assert.Equal(path, report.ReportFilePaths.Single());
            using (var stream = File.OpenRead(path))
            {
                var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook(stream);
                var cells = Enumerable.Range(0, workbook.NumberOfSheets)
                    .Select(workbook.GetSheetAt)
                    .ToDictionary(sheet => sheet.SheetName, sheet => Texts(sheet).ToList());
                Assert.Contains(cells, sheet => sheet.Value.Contains("see you at 5"));
                Assert.Contains(cells, sheet => sheet.Value.Contains("a.jpg"));
            }
        }

        [Fact]
        public void EachExcelSheetsTableEndsAtItsLastDataRow()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            var report = new NewExcelReport.NewExcelReport
            {
                TargetPath = _dir, FileName = "report", Set = NewSet(project, sms, photo),
                ReportInfo = new ReportInfoAttribute("Excel", "excel")
            };

            report.Save();

            using (var stream = File.OpenRead(Path.Combine(_dir, "report.xlsx")))
            {
                var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook(stream);
                for (int i = 0; i < workbook.NumberOfSheets; i++)
                {
                    var sheet = (NPOI.XSSF.UserModel.XSSFSheet)workbook.GetSheetAt(i);
                    Assert.Equal(sheet.LastRowNum, sheet.GetTables().Single().EndCellReference.Row);
                }
            }
        }

        [Fact]
        public void AWordReportHoldsTheTableOfTheReportedModels()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            var report = new TablesDocReport { TargetPath = _dir, FileName = "report", Set = NewSet(project, sms, photo), IsSingleReport = true };

            report.Save();

            Assert.False(report.IsFailed, report.ErrorMessage);
            var path = Path.Combine(_dir, "report.docx");
            Assert.Equal(path, report.ReportFilePaths.Single());
            using (var document = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(path, false))
            {
                var text = document.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("see you at 5", text);
                Assert.Contains("+15550001", text);
            }
        }

        [Fact]
        public void APdfReportHoldsTheTableOfTheReportedModels()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            var report = new TablesPdfReport { TargetPath = _dir, FileName = "report", Set = NewSet(project, sms, photo), IsSingleReport = true };

            report.Save();

            Assert.False(report.IsFailed, report.ErrorMessage);
            var path = Path.Combine(_dir, "report.pdf");
            Assert.Equal(path, report.ReportFilePaths.Single());
            var content = PdfText(path);
            Assert.Contains("see you at 5", content);
        }

        [Fact]
        public void APdfReportWhoseModelTablesCannotBeBuiltIsReportedFailed()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            // Two groups of one name: their tables cannot both be filed under it.
            var set = new Set(project, new ISetGroup[] { new SetGroup<SMS>("SMS", new[] { sms }, 1), new SetGroup<SMS>("SMS", new[] { sms }, 1) });
            var report = new TablesPdfReport { TargetPath = _dir, FileName = "report", Set = set, IsSingleReport = true };

            report.Save();

            Assert.True(report.IsFailed);
        }

        [Fact]
        public void AReportTakesItsSavedOptionsAsTheyCameBackAsText()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            sms.Body.Value = "bell\u0007here";
            var report = new NewExcelReport.NewExcelReport
            {
                TargetPath = _dir, FileName = "report", Set = NewSet(project, sms, photo),
                ReportInfo = new ReportInfoAttribute("Excel", "excel")
            };
            // Saved options come back as text.
            report.ConfigurationOptions["UnprintableCharsPlaceholder"].Value = "#";
            report.ConfigurationOptions["OpenOfficeComplaint"].Value = "False";

            report.Save();

            Assert.Equal("#", report.UnprintableCharsPlaceholder);
            Assert.False(report.OpenOfficeComplaint);
            using (var stream = File.OpenRead(Path.Combine(_dir, "report.xlsx")))
            {
                var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook(stream);
                var texts = Enumerable.Range(0, workbook.NumberOfSheets).SelectMany(i => Texts(workbook.GetSheetAt(i))).ToList();
                Assert.Contains("bell#here", texts);
            }
        }

        [Fact]
        public void AContactWithoutPhonesOrEmailsKeepsItsNotesAndOrganizationsInTheIdentificationSheet()
        {
            var contact = new Data.Models.ContactModels.Contact();
            contact.Name.Value = "Dana";
            contact.Notes.Add("met at the fair");
            contact.Organizations.Add(new Data.Models.ContactModels.Organization { Name = { Value = "Acme" } });
            var set = new Set(new ProjectState(Guid.NewGuid()), new ISetGroup[] { new SetGroup<Data.Models.ContactModels.Contact>("Contact", new[] { contact }, 1) });

            var rows = new NewExcelReport.Worksheets.ContactIdentificationDataSheet(false, true).GetRows(set);

            Assert.Equal(new[] { "met at the fair", "Acme" }, rows.Select(r => r.Cells[1].Value));
        }

        [Fact]
        public void FilesAreCopiedOnceEachUnderTheirTagWithTheHashesTheSetAsksFor()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            // A second a.jpg, in another folder, with other content.
            var other = Node.CreateFile();
            other.Name = "a.jpg";
            var bytes = Encoding.ASCII.GetBytes("OTHER");
            other.Data = new MemoryNode("b", new[] { new Chunk(new MemoryStream(bytes), 0, bytes.Length) });
            other.Tags.Add("Image");
            var folder = Node.CreateDirectory();
            folder.Name = "Saved";
            folder.Children.Add(other);
            project.DataStore.FileSystems["Phone"].Children.Add(folder);
            var set = new Set(project, new ISetGroup[] { new TaggedNodeGroup("Image", new[] { photo, other, photo }, 3, 0) }) { CalculateMd5 = true };
            var report = new XmlReport.XmlReport { TargetPath = _dir, FileName = "report", Set = set, IsSingleReport = true };

            report.Save();

            Assert.False(report.IsFailed, report.ErrorMessage);
            var files = System.Xml.Linq.XDocument.Load(Path.Combine(_dir, "report.xml")).Descendants()
                .Where(e => e.Name.LocalName == "file").ToList();
            // The node listed twice is written once.
            Assert.Equal(2, files.Count);
            Func<System.Xml.Linq.XElement, string, string> item = (file, name) => file.Descendants()
                .Single(e => e.Name.LocalName == "item" && (string)e.Attribute("name") == name).Value;
            var paths = files.Select(f => item(f, "Local Path")).ToList();
            Assert.Equal(new[] { Path.Combine("files", "Image", "a.jpg"), Path.Combine("files", "Image", "a(1).jpg") }, paths.OrderBy(p => p.Length));
            foreach (var file in files)
            {
                var content = File.ReadAllBytes(Path.Combine(_dir, item(file, "Local Path")));
                Assert.Equal(string.Concat(System.Security.Cryptography.MD5.Create().ComputeHash(content).Select(b => b.ToString("x2"))), item(file, "MD5"));
                Assert.Equal("", item(file, "SHA256"));
            }
        }

        [Fact]
        public void ATableSplitIntoChunksKeepsItsHeadersOnTheFirstAndThePlaceOfEach()
        {
            var table = new NewDocumentReport.Elements.Tables.TableElement(new[] { 100 }) { Id = "sms", NotiFyProgressRow = true };
            for (int i = 0; i < 25; i++)
                table.Add(new NewDocumentReport.Elements.Grids.Row(new NewDocumentReport.Elements.Strings.StringElement(i.ToString())));

            var chunks = table.SplitByLimit(10).ToList();

            Assert.Equal(new[] { 10, 10, 5 }, chunks.Select(c => c.Count));
            Assert.Equal(new[] { 0, 10, 20 }, chunks.Select(c => c.FirstIndex));
            Assert.All(chunks, c => Assert.Equal(25, c.Total));
            Assert.Equal(new[] { "sms", null, null }, chunks.Select(c => c.Id));
            Assert.Equal(new[] { false, true, true }, chunks.Select(c => c.NoHeaders));
            Assert.Equal("20", chunks[2].First().Cast<NewDocumentReport.Elements.Strings.StringElement>().Single().Content);
            Assert.Same(table, table.SplitByLimit(25).Single());
        }

        [Fact]
        public void AnAccountPackageIsNotWrittenWithoutThePackageKey()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            var package = new XmlUserPackage { TargetPath = _dir, FileName = "Account package", Set = NewSet(project, sms, photo), ComputeSHA2 = true };

            package.Save();

            Assert.True(package.IsFailed);
            Assert.Contains("key", package.ErrorMessage);
            Assert.Empty(package.ReportFilePaths);
            Assert.False(File.Exists(Path.Combine(_dir, "Account package.bin")));
        }

        /// <summary>
        /// The document reports with the model, data-file and bookmarks tables alone: the header
        /// that comes before them draws the device's picture through WPF, which Mono does not have.
        /// </summary>
        private static IEnumerable<NewDocumentReport.Elements.IElement> Tables(NewDocumentReport.StructureDocumentReport report)
        {
            return new NewDocumentReport.Structure.ModelTablesGenerator().Generate(report)
                .Concat(new NewDocumentReport.Structure.DataFilesGenerator(false).Generate(report))
                .Concat(report.HasEntityBookmarks ? new NewDocumentReport.Structure.EntityBookmarksGenerator(false).Generate(report) : Enumerable.Empty<NewDocumentReport.Elements.IElement>());
        }

        private class TablesDocReport : NewDocumentReport.DOCReport
        {
            protected override void GenerateStructure()
            {
                FillIconRepo();
                SaveDataFiles(true);
                Structure.AddRange(Tables(this));
            }
        }

        private class TablesPdfReport : NewDocumentReport.PDFReport
        {
            protected override void GenerateStructure()
            {
                FillIconRepo();
                SaveDataFiles(true);
                Structure.AddRange(Tables(this));
            }
        }

        private class TablesHtmlReport : NewDocumentReport.HTMLReport
        {
            protected override void GenerateStructure()
            {
                FillIconRepo();
                SaveDataFiles(true);
                Structure.AddRange(Tables(this));
            }
        }

        private static IEnumerable<string> Texts(NPOI.SS.UserModel.ISheet sheet)
        {
            for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
            {
                var row = sheet.GetRow(r);
                if (row == null) continue;
                foreach (var cell in row.Cells)
                    yield return cell.CellType == NPOI.SS.UserModel.CellType.String ? cell.StringCellValue : cell.ToString();
            }
        }
    }
}
