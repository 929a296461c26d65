using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Data.Models.LocationModels;
using ReportBase.Utils.KML;
using Xunit;

namespace ReportBase.Tests
{
    public class ReportWritingTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "reportbase-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [ReportInfo("Text report", "txt")]
        private class TextReport : Report
        {
            public string Text { get; set; }

            protected override IEnumerable<string> SaveInternal(string path)
            {
                var main = Path.Combine(path, (FileName ?? "report") + ".txt");
                File.WriteAllText(main, Text);
                var attachment = Path.Combine(path, "files");
                Directory.CreateDirectory(attachment);
                if (Text == null)
                    throw new InvalidDataException("nothing to write");
                return new[] { main, attachment };
            }
        }

        [ReportInfo("Other report", "other")]
        private class OtherReport : TextReport
        {
        }

        private static IEnumerable<XElement> Placemarks(string file)
        {
            return XDocument.Load(file).Descendants().Where(e => e.Name.LocalName == "Placemark");
        }

        [Fact]
        public void KmlWriterSplitsThePlacesIntoNumberedFilesAndStopsWhenAsked()
        {
            var writer = new CoordinateKMLWriter { LimitPerFile = 2 };
            writer.Add(Enumerable.Range(1, 5).Select(i => new Coordinate(10 + i, 20.5)));

            var files = writer.Write(Path.Combine(_folder, "trip.kml"), true);

            Assert.Equal(new[] { "trip_1.kml", "trip_2.kml", "trip_3.kml" }, files.Select(Path.GetFileName));
            Assert.Equal(new[] { 2, 2, 1 }, files.Select(f => Placemarks(f).Count()));
            Assert.Equal("20.5,11,0", Placemarks(files[0]).First().Descendants().Single(e => e.Name.LocalName == "coordinates").Value);

            var single = writer.Write(Path.Combine(_folder, "all.kml"), false);
            Assert.Equal(5, Placemarks(single.Single()).Count());

            writer.LocationProceeded += (s, e) => { if (e.ProceededLocationIndex == 3) writer.StopWriting = true; };
            var stopped = writer.Write(Path.Combine(_folder, "stopped.kml"), true);
            Assert.Equal(new[] { 2, 1 }, stopped.Select(f => Placemarks(f).Count()));
        }

        [Fact]
        public void AFailedReportKeepsItsErrorAndRollsBackWhatItWrote()
        {
            var report = new TextReport { TargetPath = _folder, FileName = "case" };

            report.Save();
            Assert.True(report.IsFailed);
            Assert.Equal("nothing to write", report.ErrorMessage);
            Assert.Empty(report.ReportFilePaths);

            report.Text = "written";
            report.Save();
            Assert.False(report.IsFailed);
            Assert.Equal(Path.Combine(_folder, "case.txt"), report.ReportFilePaths.First());
            Assert.Equal("written", File.ReadAllText(report.ReportFilePaths.First()));

            report.RollbackReport();
            Assert.False(File.Exists(Path.Combine(_folder, "case.txt")));
            Assert.False(Directory.Exists(Path.Combine(_folder, "files")));
            Assert.Empty(report.ReportFilePaths);

            var noFolder = new TextReport { Text = "x" };
            noFolder.Save();
            Assert.True(noFolder.IsFailed);
        }

        [Fact]
        public void MultipleReportWritesEachReportInTheFolderOfItsKindAndGathersResultsAndErrors()
        {
            var good = new TextReport { Text = "ok", FileName = "case" };
            var bad = new OtherReport { FileName = "case" };
            var completed = new List<object>();
            var run = new MultipleReport(new Report[] { good, bad }, _folder);
            run.CurrentReportCompleted += (s, e) => completed.Add(s);

            run.Save();

            var goodFile = Path.Combine(_folder, "txt", "case.txt");
            Assert.Equal("ok", File.ReadAllText(goodFile));
            Assert.Equal(new[] { new KeyValuePair<string, bool>(goodFile, true), new KeyValuePair<string, bool>(string.Empty, false) }, run.Results);
            Assert.Equal("Other report", run.Errors.Single().Key);
            Assert.Equal(new object[] { good }, completed);
            Assert.Equal(new[] { _folder, goodFile }, run.ReportFilePaths);
            Assert.False(run.IsFailed);
            Assert.Null(run.ExecutedReport);

            var cancelled = new MultipleReport(new Report[] { new OtherReport { Text = "a" }, new TextReport { Text = "b" } }, Path.Combine(_folder, "second"));
            cancelled.CurrentReportCompleted += (s, e) => cancelled.Canceled = true;
            cancelled.Save();
            Assert.True(cancelled.Results.Single().Value);
            Assert.False(Directory.Exists(Path.Combine(_folder, "second", "txt")));
            Assert.False(cancelled.IsFailed);

            var failed = new MultipleReport(new Report[] { new TextReport() }, Path.Combine(_folder, "third"));
            failed.Save();
            Assert.True(failed.IsFailed);
            Assert.Contains("nothing to write", failed.ErrorMessage);
        }
    }
}
