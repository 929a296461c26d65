using System;
using System.IO;
using System.Linq;
using Data;
using Data.Files;
using Data.Models;
using Data.Models.LocationModels;
using ICSharpCode.SharpZipLib.Zip;
using Logic.Services.Project;
using Logic.Services.Reports;
using ReportBase;
using ReportReader;
using Services.Configuration;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;

namespace Reports.Tests
{
    /// <summary>
    /// Reports written as the report wizard has them written. The wizard's view model needs WPF,
    /// which Mono does not have: these make the calls that its GetResultReport makes (a report of
    /// each chosen format from the report service, the project's set and case information), then
    /// MultipleReport.Save as ReportProgressService runs it.
    /// </summary>
    public partial class ReportsTests
    {
        /// <summary>The password of the security page, given to each report written.</summary>
        private string _password;

        /// <summary>The wizard's "Entities and Bookmarks" row ticked off.</summary>
        private bool _bookmarksRowOff;

        private ReportBase.MultipleReport Write(ProjectState project, params string[] formats)
        {
            var service = ServiceManager.Get<ReportService>();
            var reports = formats.Select(format =>
            {
                var info = service.Items.Single(i => i.DirectoryName == format);
                // The document formats without their header (see Tables).
                Report report = format == "html" ? new TablesHtmlReport() : format == "pdf" ? new TablesPdfReport()
                    : format == "docx" ? new TablesDocReport() : service.GetReport(info);
                report.ReportInfo = info;
                report.Set = service.GetReportSet(project);
                // CreateSet adds the project's bookmarks, on as the wizard's row counts them.
                if (project.EntityBookmarks.Any())
                {
                    var bookmarks = service.GenerateEntityBookmarksGroups(project);
                    bookmarks.Active = !_bookmarksRowOff;
                    report.Set.AddSetGroup(bookmarks);
                }
                report.FileName = "report";
                report.Password = _password;
                report.AdditionalFields = service.GetCaseInformationFields(project);
                return report;
            });
            var run = new ReportBase.MultipleReport(reports.ToList(), _dir);
            run.Save();
            return run;
        }

        private static string LocalPath(string xml)
        {
            return System.Xml.Linq.XDocument.Load(xml).Descendants()
                .Single(e => e.Name.LocalName == "item" && (string)e.Attribute("name") == "Local Path").Value;
        }

        [Fact]
        public void EachFormatWrittenWithOthersHoldsItsRecordsAndItsCopiedFiles()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);

            var run = Write(project, "xml", "excel", "ufdr");

            Assert.Equal(new[] { true, true, true }, run.Results.Select(r => r.Value));
            var xml = Path.Combine(_dir, "xml", "report.xml");
            Assert.Contains("see you at 5", File.ReadAllText(xml));
            Assert.Equal("JPEGDATA", File.ReadAllText(Path.Combine(_dir, "xml", LocalPath(xml))));
            Assert.Equal("JPEGDATA", File.ReadAllText(Path.Combine(_dir, "excel", "files", "Image", "a.jpg")));
            var ufdr = Path.Combine(_dir, "ufdr", "report.ufdr");
            Assert.Equal(new[] { "report.ufdr" }, Directory.GetFileSystemEntries(Path.Combine(_dir, "ufdr")).Select(Path.GetFileName));
            using (var zip = new ZipFile(File.OpenRead(ufdr)))
            {
                var names = zip.Cast<ZipEntry>().Select(e => e.Name.Replace('\\', '/')).ToList();
                Assert.Contains("files/Image/a.jpg", names);
                Assert.Contains("report.xml", names);
            }
        }

        [Fact]
        public void ModelTablesUnderACategoryCaptionReachTheDocument()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            var location = new Location();
            location.Name.Value = "Harbour gate";
            var position = new Coordinate();
            position.Latitude.Value = 32.1;
            position.Longitude.Value = 34.8;
            location.Position.Value = position;
            project.DataStore.Models.Add(location);
            var service = ServiceManager.Get<ReportService>();
            var pdf = new TablesPdfReport { ReportInfo = service.Items.Single(i => i.DirectoryName == "pdf"), Set = service.GetReportSet(project), FileName = "report" };

            // The header, left out here as it needs WPF, makes the folder the map is drawn into.
            Directory.CreateDirectory(Path.Combine(_dir, "pdf", "resources"));
            var run = new ReportBase.MultipleReport(new Report[] { pdf }, _dir);
            run.Save();
            Assert.True(run.Results.Single().Value, string.Join(";", run.Errors));

            var content = PdfText(Path.Combine(_dir, "pdf", "report.pdf"));
            Assert.Contains("Harbour gate", content);
            Assert.Contains("see you at 5", content);
            // The location is drawn as a red square from 538, 144 on the 900 x 450 map.
            using (var map = new System.Drawing.Bitmap(Path.Combine(_dir, "pdf", "resources", "heatmap.png")))
            {
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), map.GetPixel(539, 145).ToArgb());
            }
        }

        [Fact]
        public void WithoutTheBookmarksTableTheBookmarkedSmsLeavesThePdfItsLinksAndOutline()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            ProjectService.ActiveProject = project;
            project.EntityBookmarks.Add(new EntityBookmark { Entity = sms, Name = "Key message" });
            ServiceManager.Get<ReportService>().EntityFavoritesManager.SetExcluded(sms.Id, true);

            _bookmarksRowOff = true;
            Write(project, "pdf");

            var reader = new iTextSharp.text.pdf.PdfReader(Path.Combine(_dir, "pdf", "report.pdf"));
            Assert.Contains("sms", reader.GetNamedDestination().Keys.Cast<object>());
            Assert.NotNull(iTextSharp.text.pdf.SimpleBookmark.GetBookmark(reader));
        }

        [Fact]
        public void AFailedFormatIsReportedFailedAndRolledBackWithTheFilesItCopied()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);

            var run = Write(project, "xml", "excelOds");
            // As ReportProgressService.FinishRunReport rolls back what did not succeed.
            run.RollbackFailedReports();

            Assert.Equal(new[] { true, false }, run.Results.Select(r => r.Value));
            Assert.Equal(run.Reports[1].ReportInfo.Name, run.Errors.Single().Key);
            Assert.False(Directory.Exists(Path.Combine(_dir, "excelOds")));
            Assert.True(File.Exists(Path.Combine(_dir, "xml", "files", "Image", "a.jpg")));
        }

        [Fact]
        public void AnEmailWithoutAttachmentsKeepsTheHtmlModelTables()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            var email = new Email();
            email.Subject.Value = "quarterly figures";
            project.DataStore.Models.Add(email);

            Write(project, "html");

            var html = File.ReadAllText(Path.Combine(_dir, "html", "report.html"));
            Assert.Contains("quarterly figures", html);
            Assert.Contains("see you at 5", html);
        }

        [Fact]
        public void ThePdfReportHoldsTheDataFilesTable()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);

            var run = Write(project, "pdf");

            Assert.True(run.Results.Single().Value, string.Join(";", run.Errors));
            Assert.Contains("a.jpg", PdfText(Path.Combine(_dir, "pdf", "report.pdf")));
        }

        [Fact]
        public void AWordReportThatFailsIsReportedFailedAndRolledBack()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            // No served library encrypts a .docx, so a Word report with a password is not written.
            _password = "s3cret";

            var run = Write(project, "docx");
            run.RollbackFailedReports();

            Assert.False(run.Results.Single().Value);
            Assert.False(Directory.Exists(Path.Combine(_dir, "docx")));
        }

        [Fact]
        public void APdfReportThatCannotWriteItsFileIsReportedFailed()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            // A folder stands where the report's file goes.
            Directory.CreateDirectory(Path.Combine(_dir, "pdf", "report.pdf"));

            var run = Write(project, "pdf");

            Assert.False(run.Results.Single().Value);
        }

        [Fact]
        public void AnExcelReportWithAPasswordOpensWithThatPasswordOnly()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            _password = "s3cret";

            var run = Write(project, "excel");

            Assert.True(run.Results.Single().Value, string.Join(";", run.Errors));
            var path = new FileInfo(Path.Combine(_dir, "excel", "report.xlsx"));
            Assert.ThrowsAny<Exception>(() => new OfficeOpenXml.ExcelPackage(path).Dispose());
            Assert.ThrowsAny<Exception>(() => new OfficeOpenXml.ExcelPackage(path, "other").Dispose());
            using (var package = new OfficeOpenXml.ExcelPackage(path, "s3cret"))
                Assert.Contains(package.Workbook.Worksheets.SelectMany(w => w.Cells), c => c.Text == "see you at 5");
        }

        [Fact]
        public void TheCaseInformationIsWrittenAndReadBack()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            project.CaseInformationFields.Add(new AdditionalFieldConfiglet { Name = "Examiner", FieldType = AdditionalFieldType.ExaminerName, DefaultValue = "J. Doe" });

            Write(project, "xml");

            var read = new ProjectState(Guid.NewGuid()) { FilePath = Path.Combine(_dir, "xml", "report.xml") };
            var reader = new PAReportReader();
            reader.Init(read.DataStore, null, null);
            reader.Run();
            Assert.Equal("J. Doe", read.CaseInformationFields.Single(f => f.Name == "Examiner").DefaultValue);
        }

        [Fact]
        public void AnExcludedDataFileIsLeftOutOfTheReport()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            // What DataFileItem.IsChecked = false calls; its view model needs WPF.
            ServiceManager.Get<ReportService>().ExclusionManager.SetExcluded((object)photo, true);

            Write(project, "xml");

            var xml = File.ReadAllText(Path.Combine(_dir, "xml", "report.xml"));
            Assert.Contains("see you at 5", xml);
            Assert.DoesNotContain("a.jpg", xml);
        }

        [Fact]
        public void AReportOfTheWizardsSetHoldsTheBookmarksTableThatTheStarLinksTo()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            // As the bookmark window adds one: not highlighted in the bookmarks grid.
            project.EntityBookmarks.Add(new EntityBookmark
            {
                Entity = sms, EntityTypeName = "SMS", Name = "Key message", BookmarkId = 1, CreationDate = new global::Utils.Types.TimeStamp(DateTime.Now),
                LastModifiedDate = new global::Utils.Types.TimeStamp(new DateTimeOffset(DateTime.MinValue, TimeSpan.Zero))
            });
            ServiceManager.Get<ReportService>().EntityFavoritesManager.SetExcluded(sms.Id, true);

            var run = Write(project, "pdf");

            Assert.True(run.Results.Single().Value, string.Join(";", run.Errors));
            var path = Path.Combine(_dir, "pdf", "report.pdf");
            Assert.Contains("Key message", PdfText(path));
            // The SMS row's star (goto_1) and the bookmark's row it links to (entity_1).
            var destinations = new iTextSharp.text.pdf.PdfReader(path).GetNamedDestinationFromStrings().Keys.Cast<string>().ToList();
            Assert.Contains("goto_1", destinations);
            Assert.Contains("entity_1", destinations);
        }

        [Fact]
        public void ABookmarkWithoutAModifiedDateKeepsItsRowInThePdfBookmarksTable()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            project.EntityBookmarks.Add(new EntityBookmark { Entity = sms, EntityTypeName = "SMS", Name = "Key message", BookmarkId = 1 });
            ServiceManager.Get<ReportService>().EntityFavoritesManager.SetExcluded(sms.Id, true);

            var run = Write(project, "pdf");

            Assert.True(run.Results.Single().Value, string.Join(";", run.Errors));
            Assert.Contains("Key message", PdfText(Path.Combine(_dir, "pdf", "report.pdf")));
        }

        [Fact]
        public void ABookmarkWithoutDatesKeepsItsSheet()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            ProjectService.ActiveProject = project;
            project.EntityBookmarks.Add(new EntityBookmark { Entity = sms, Name = "Key message" });
            ServiceManager.Get<ReportService>().EntityFavoritesManager.SetExcluded(sms.Id, true);

            Write(project, "excel");

            using (var stream = File.OpenRead(Path.Combine(_dir, "excel", "report.xlsx")))
            {
                var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook(stream);
                var texts = Enumerable.Range(0, workbook.NumberOfSheets).SelectMany(i => Texts(workbook.GetSheetAt(i))).ToList();
                Assert.Contains("see you at 5", texts);
                Assert.Contains(texts, t => t.Contains("Key message"));
            }
        }

        [Fact]
        public void AnUnbookmarkedEntityAfterABookmarkedOneHasNoBoldRuns()
        {
            SMS sms;
            Node photo;
            var project = NewCase(out sms, out photo);
            ProjectService.ActiveProject = project;
            project.EntityBookmarks.Add(new EntityBookmark { Entity = sms, Name = "Key message" });
            ServiceManager.Get<ReportService>().EntityFavoritesManager.SetExcluded(sms.Id, true);

            var bookmarked = new NewExcelReport.Infra.EntityBookmarkInfoCellValue(sms);
            var plain = new NewExcelReport.Infra.EntityBookmarkInfoCellValue(new SMS());

            Assert.Equal(4, bookmarked.TextStyles.Count);
            Assert.Equal("", plain.Value);
            Assert.Empty(plain.TextStyles);
        }
    }
}
