using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Data;
using Data.Files;
using Data.Memory;
using Data.Models;
using Logic.Services.Carving;
using Microsoft.Practices.Prism.Events;
using Utils.Streams;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;

namespace Logic.Tests
{
    [Collection("Program")]
    public class CarvingTests
    {
        internal static ProjectState NewProject()
        {
            if (ServiceManager.Get<IEventAggregator>() == null)
                ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
            return new ProjectState(Guid.NewGuid());
        }

        /// <summary>
        /// SOI, DQT, DHT, SOF0 (its height and width from the frame byte), SOS, data, EOI.
        /// </summary>
        private static byte[] Jpeg(byte frame)
        {
            var jpeg = new List<byte> { 0xFF, 0xD8 };
            jpeg.AddRange(Segment(0xDB, 65, 7));
            jpeg.AddRange(Segment(0xC4, 30, 7));
            jpeg.AddRange(Segment(0xC0, 15, frame));
            jpeg.AddRange(Segment(0xDA, 10, 7));
            jpeg.AddRange(Enumerable.Range(0, 100).Select(i => (byte)(i % 200 + 1)));
            jpeg.AddRange(new byte[] { 0x10, 0xFF, 0x00, 0x20, 0xFF, 0xD9 });
            return jpeg.ToArray();
        }

        private static IEnumerable<byte> Segment(byte marker, int payload, byte fill)
        {
            int length = payload + 2;
            return new byte[] { 0xFF, marker, (byte)(length >> 8), (byte)length }.Concat(Enumerable.Repeat(fill, payload));
        }

        internal static void WaitFor(ManualResetEventSlim done)
        {
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "The carver did not finish.");
        }

        /// <summary>
        /// An image whose free space holds a JPEG with a frame size and one without, and whose
        /// file holds a third JPEG.
        /// </summary>
        internal static ProjectState ProjectWithJpegs(out int[] offsets, ProjectState project = null)
        {
            var content = new MemoryStream();
            var withSize = Jpeg(7);
            var withoutSize = Jpeg(0);
            var inFile = Jpeg(7);
            offsets = new int[3];
            content.Write(new byte[256], 0, 256);
            offsets[0] = (int)content.Position;
            content.Write(withSize, 0, withSize.Length);
            content.Write(new byte[256], 0, 256);
            offsets[1] = (int)content.Position;
            content.Write(withoutSize, 0, withoutSize.Length);
            content.Write(new byte[256], 0, 256);
            int fileStart = (int)content.Position;
            offsets[2] = fileStart + 16;
            content.Write(new byte[16], 0, 16);
            content.Write(inFile, 0, inFile.Length);
            content.Write(new byte[16], 0, 16);
            int fileLength = (int)content.Position - fileStart;
            content.Write(new byte[256], 0, 256);

            project = project ?? NewProject();
            var image = new Image("phone", "phone.bin") { Memory = new MemoryNode("phone", new[] { new Chunk(content, 0, content.Length) }) };
            project.DataStore.Images.Add(image);
            var fileSystem = new FileSystem("Data");
            var file = Node.CreateFile();
            file.Name = "photo.bin";
            file.Data = image.Memory.GetSubRange(fileStart, fileLength);
            fileSystem.Children.Add(file);
            project.DataStore.FileSystems.Add(fileSystem);
            return project;
        }

        [Theory]
        [InlineData(ImageCarvingScanType.Quick, new[] { 0 })]
        [InlineData(ImageCarvingScanType.Full, new[] { 0, 1 })]
        [InlineData(ImageCarvingScanType.FullWithoutFilter, new[] { 0, 1, 2 })]
        public void ImagesCarverTakesTheJpegsOfTheFreeSpaceQuickOnlyWithAFrameSizeAndTheFullRunTheFilesToo(ImageCarvingScanType scanType, int[] expected)
        {
            int[] offsets;
            var project = ProjectWithJpegs(out offsets);
            var store = project.DataStore;
            using (var done = new ManualResetEventSlim())
            {
                Action<ProjectState, ImagesCarver> removed = (p, c) => { if (p == project) done.Set(); };
                CarvingService.ImageCarverRemoved += removed;
                try
                {
                    var carver = CarvingService.AddImagesCarver(project, scanType);
                    Assert.True(CarvingService.CarverExists(project));
                    Assert.Throws<InvalidOperationException>(() => CarvingService.AddStringsCarver(project));

                    carver.Extract(true, store, store.Images);
                    WaitFor(done);
                }
                finally
                {
                    CarvingService.ImageCarverRemoved -= removed;
                }
            }

            Assert.False(CarvingService.CarverExists(project));
            var carved = store.CarvedFileSystems["Images"].Children.ToList();
            Assert.Equal(expected.Select(i => string.Format("phone_{0:X8}.jpg", offsets[i])), carved.Select(n => n.Name));
            Assert.All(carved, n => Assert.True(n.IsCarved));
            var first = carved[0].Data;
            var bytes = new byte[2];
            first.Position = 0;
            first.Read(bytes, 0, 2);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes);
            Assert.Equal(Jpeg(7).Length, first.Length);
        }

        [Fact]
        public void StringsCarverTakesThePrintableRunsOfSixOrMoreAndCarvingAgainReplacesThem()
        {
            var project = NewProject();
            var text = Encoding.ASCII.GetBytes("\0\0hello\0\0password123\u0001abc\0tail-end");
            var memory = new MemoryNode("ram", new[] { new Chunk(new MemoryStream(text), 0, text.Length) });
            project.DataStore.Images.Add(new Image("ram", "ram.bin") { Memory = memory });

            for (int run = 0; run < 2; run++)
            {
                using (var done = new ManualResetEventSlim())
                {
                    Action<ProjectState, StringsCarver> removed = (p, c) => { if (p == project) done.Set(); };
                    CarvingService.StringCarverRemoved += removed;
                    try
                    {
                        CarvingService.AddStringsCarver(project).Run(memory.Unique.ToString());
                        WaitFor(done);
                    }
                    finally
                    {
                        CarvingService.StringCarverRemoved -= removed;
                    }
                }
            }

            var strings = project.DataStore.Models[typeof(CarvedString)].Cast<CarvedString>().ToList();
            Assert.Equal(new[] { "password123", "tail-end" }, strings.Select(s => s.Value.Value));
            Assert.Equal("Offset: 0x9", strings[0].MetaData.Value);
        }
    }
}
