using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Common.Resources;
using Data;
using Data.Files;
using Data.Models.LocationModels;
using Services.Trace;
using WPFComponents.ModelPresenter;
using WPFComponents.Services.USBDumper.View;
using WPFComponents.Utils.Extensions;
using WPFComponents.Workspace.Command;
using Xunit;

namespace WPFComponents.Tests
{
    public class MapTomTomAndUsbDumperTests
    {
        [Fact]
        public void TheMapIsFedEachPointOfTheLocationRowsWithTheRowsAtIt()
        {
            var home = new LocationModelVM(new Location(new Coordinate(52.5162, 13.3778)));
            var again = new LocationModelVM(new Location(new Coordinate(52.5162, 13.3778)));
            var away = new LocationModelVM(new Location(new Coordinate(48.8584, 2.2945)));
            var nowhere = new LocationModelVM(new Location());

            var points = new PointExtractor().GetMapPoints(new ModelVM[] { home, nowhere, away, again }).ToList();

            Assert.Equal(new[] { new Point(13.3778, 52.5162), new Point(2.2945, 48.8584) }, points.Select(p => p.Key));
            Assert.Equal(new ModelVM[] { home, again }, points[0]);
            Assert.Equal(new ModelVM[] { away }, points[1]);
        }

        [Fact]
        public void ATripLogThatDoesNotDecryptIsReportedAndAddsNoJourney()
        {
            ProgramServices.Register();
            var project = new ProjectState(Guid.NewGuid());
            var fileSystem = new FileSystem("Data");
            var tripLog = new Node("triplog-2020-1.dat", NodeType.File);
            fileSystem.Children.Add(tripLog);
            project.DataStore.FileSystems.Add(fileSystem);
            string export = Path.GetTempFileName();
            File.WriteAllText(export, "<TomTomExport><File Path=\"" + tripLog.AbsolutePath + "\">AAAA</File></TomTomExport>");

            // The user reads the message box that the import shows and closes it.
            var captions = new List<string>();
            var user = new Timer { Interval = 50 };
            user.Tick += (sender, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().ToList())
                {
                    captions.Add(box.Text);
                    box.Close();
                }
            };
            var traced = new List<string>();
            TraceEventDelegate listener = (level, message) => traced.Add(level + ": " + message);
            TraceService.TraceEvent += listener;
            user.Start();
            try
            {
                new TomTomImportCommand().Import(project, export);
            }
            finally
            {
                user.Dispose();
                TraceService.TraceEvent -= listener;
                File.Delete(export);
            }

            Assert.Equal(new[] { ResourceService.GetString("GlobalError") }, captions);
            Assert.Equal(new[] { "Warning: Error decrypting file: triplog-2020-1.dat", "Warning: The trip log files could not be decrypted." }, traced);
            Assert.Empty(project.DataStore.Models.GetCollection<Journey>());
        }

        [Fact]
        public void TheUsbDumperDialogsOpenWithTheirIcons()
        {
            Assert.NotNull(USBDumperSelectionDialog.Instance.Icon);
            using (var dumper = new USBDumperDialog())
            {
                Assert.NotNull(dumper.Icon);
            }
        }

        [Fact]
        public void TheDumpTypeDialogClosedByTheUserDoesNotHoldUpTheApplicationExit()
        {
            var dialog = USBDumperSelectionDialog.Instance;
            dialog.Show();
            dialog.Close();
            Assert.False(dialog.IsDisposed);

            var exit = new System.ComponentModel.CancelEventArgs();
            Application.Exit(exit);
            // Takes the quit message that the exit posts, so later message boxes of the run show.
            Application.DoEvents();

            Assert.False(exit.Cancel);
        }
    }
}
