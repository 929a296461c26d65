using System;
using System.IO;
using System.Linq;
using Data;
using Data.Files;
using Data.Models;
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
        private ReportBase.MultipleReport Write(ProjectState project, params string[] formats)
        {
            var service = ServiceManager.Get<ReportService>();
            var reports = formats.Select(format =>
            {
                var info = service.Items.Single(i => i.DirectoryName == format);
                var report = service.GetReport(info);
                report.ReportInfo = info;
                report.Set = service.GetReportSet(project);
                report.FileName = "report";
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
    }
}
