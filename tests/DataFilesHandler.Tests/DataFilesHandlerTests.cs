using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Data;
using Data.Files;
using Data.Memory;
using Data.Models;
using Data.Models.LocationModels;
using Data.Store;
using DataFilesConfig;
using DataFilesConfig.DataFiles;
using EmbeddedFilesID;
using Microsoft.Practices.Prism.Events;
using Plugins.Data;
using Services.Licensing;
using SQLiteParser;
using Utils.Streams;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;

// The licence service and the event aggregator live in the static service registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataFilesHandler.Tests
{
    public class DataFilesHandlerTests
    {
        private static DataStore NewStore(params Node[] files)
        {
            if (ServiceManager.Get<IEventAggregator>() == null)
                ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
            var store = new ProjectState(Guid.NewGuid()).DataStore;
            var fileSystem = new FileSystem("Data");
            fileSystem.Children.AddRange(files);
            store.FileSystems.Add(fileSystem);
            return store;
        }

        private static Node NewFile(string name, byte[] bytes)
        {
            return new Node(name, NodeType.File) { Data = new MemoryRange(new Chunk(new MemoryStream(bytes), 0, bytes.Length)) };
        }

        private static byte[] Bytes(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        private static byte[] Concat(params byte[][] parts)
        {
            return parts.SelectMany(p => p).ToArray();
        }

        /// <summary>
        /// An SQLite file written by SQLite itself, read back as bytes.
        /// </summary>
        private static byte[] SQLiteFile(params string[] statements)
        {
            string path = Path.Combine(Path.GetTempPath(), "DataFilesHandler.Tests." + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (var connection = new SQLiteConnection("Data Source=" + path + ";Pooling=False"))
                {
                    connection.Open();
                    foreach (var statement in statements)
                    {
                        using (var command = new SQLiteCommand(statement, connection))
                            command.ExecuteNonQuery();
                    }
                }
                return File.ReadAllBytes(path);
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static string Hex(byte[] bytes)
        {
            return "X'" + BitConverter.ToString(bytes).Replace("-", "") + "'";
        }

        private static byte[] ReadAll(Stream stream)
        {
            stream.Position = 0;
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        /// <summary>
        /// What Run does once the licence check has let it through, step by step through the
        /// plug-in's own methods: the data files' lookups, deep inspection of every untagged file,
        /// the image locations added in one batch, then the extension pass. (Image metadata comes
        /// from the media service's codecs, which are WPF and do not load under Mono: the files
        /// here are not images, or carry no data.)
        /// </summary>
        private static void InspectBehindTheLicenceCheck(DataFilesHandler plugin, DataStore store)
        {
            Step(plugin, "CreateCache", new DataFilesViewModel(new DataFilesConfiguration()).DataFiles.Values);
            Step(plugin, "CreatLocationHashset", store.Models[typeof(Location)] as ModelCollection<Location>);
            var locations = new List<Location>();
            var jpegId = new JpegId(1);
            foreach (var node in store.FileSystems.SelectMany(f => f.GetAllNodes()).Where(n => n.Tags.Count == 0).ToList())
                Step(plugin, "DeepNodeInspection", node, locations, jpegId);
            store.Models.AddRange(locations);
            foreach (var node in store.FileSystems.SelectMany(f => f.GetAllNodes()).ToList())
                Step(plugin, "CheckFileExtension", node);
        }

        private static object Step(DataFilesHandler plugin, string name, params object[] args)
        {
            return typeof(DataFilesHandler).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, args);
        }

        [Fact]
        public void RunIsRefusedUnderTheReaderLicenceAndTagsNothing()
        {
            ServiceManager.Register<ILicenseService>(() => ReaderLicenseService.Instance);
            var photo = NewFile("photo.jpg", Concat(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 }, new byte[200]));
            var store = NewStore(photo);
            var plugin = new DataFilesHandler();
            plugin.Init(store, null, null);

            Assert.Throws<PluginFeatureNotAllowedException>(() => plugin.Run());
            Assert.Empty(photo.Tags);
            Assert.Empty(photo.MetaData);
        }

        [Fact]
        public void FilesAreTaggedByTheirSignatureFirstAndByTheirExtensionOnlyWhenNoSignatureMatched()
        {
            var pdf = NewFile("report.txt", Concat(Bytes("%PDF-1.4 "), new byte[40]));
            var m4a = NewFile("song.M4A", Concat(new byte[] { 0, 0, 0, 0x20 }, Bytes("ftypM4A "), new byte[64]));
            var mp4 = NewFile("clip.bin", Concat(new byte[] { 0, 0, 0, 0x18 }, Bytes("ftypmp42"), new byte[64]));
            var plist = NewFile("settings", Concat(Bytes("bplist00"), new byte[32]));
            var notes = NewFile("notes.txt", Bytes("plain words, no known header"));
            var unknown = NewFile("data.xyz", Bytes("plain words, no known header"));
            var empty = NewFile("empty.jpg", new byte[0]);
            var store = NewStore(pdf, m4a, mp4, plist, notes, unknown, empty);

            InspectBehindTheLicenceCheck(new DataFilesHandler(), store);

            Assert.Equal(new[] { "Document" }, pdf.Tags);
            // An .m4a file's MP4 header says video; it is tagged as audio.
            Assert.Equal(new[] { "Audio" }, m4a.Tags);
            Assert.Equal(new[] { "Video" }, mp4.Tags);
            Assert.Equal(new[] { "Configuration" }, plist.Tags);
            Assert.Equal(new[] { "Text" }, notes.Tags);
            Assert.Empty(unknown.Tags);
            // No data, so no signature check: the extension still tags it.
            Assert.Equal(new[] { "Image" }, empty.Tags);
        }

        [Fact]
        public void ADatabaseIsScannedCellByCellAndEachCellWithAKnownSignatureBecomesAChild()
        {
            // 5000 bytes: more than a 1024-byte page holds, so the video runs on into overflow pages.
            var video = Concat(new byte[] { 0, 0, 0, 0x18 }, Bytes("ftypmp42"), Enumerable.Range(0, 4988).Select(i => (byte)i).ToArray());
            var pdf = Concat(Bytes("%PDF-1.4 "), new byte[40]);
            var bytes = SQLiteFile(
                "PRAGMA page_size = 1024",
                "CREATE TABLE notes (id INTEGER PRIMARY KEY, body TEXT)",
                "INSERT INTO notes (body) VALUES ('first'), ('%PDF-1.4 as text')",
                "CREATE TABLE [media files] (id INTEGER PRIMARY KEY, \"file name\" TEXT, content BLOB, CONSTRAINT u UNIQUE (content))",
                "INSERT INTO [media files] VALUES (1, 'a.mp4', " + Hex(video) + ")",
                "INSERT INTO [media files] VALUES (2, 'b.bin', X'00112233445566778899')",
                "INSERT INTO [media files] VALUES (3, 'c.pdf', " + Hex(pdf) + ")");
            var db = NewFile("store.sqlite", bytes);
            var store = NewStore(db);

            InspectBehindTheLicenceCheck(new DataFilesHandler(), store);

            Assert.Equal(new[] { "Database" }, db.Tags);
            // Rows are counted over all tables: the notes' two come first. Text is never scanned.
            Assert.Equal("5", db.MetaData["Row count"]);
            Assert.Equal(new[] { "store.sqlite_embedded_table-media files_raw-2_column-content", "store.sqlite_embedded_table-media files_raw-4_column-content" }, db.Children.Select(c => c.Name));
            Assert.Equal(new[] { "Video" }, db.Children[0].Tags);
            Assert.Equal(new[] { "Document" }, db.Children[1].Tags);
            Assert.Equal(video, ReadAll(db.Children[0].Data));
            Assert.True(db.Children[0].Data.ChunkCount > 1);
            Assert.Equal(pdf, ReadAll(db.Children[1].Data));
        }

        [Fact]
        public void TheParserReadsEveryRowOfEveryTableWithItsValuesAndWhereTheirBytesLie()
        {
            var rows = Enumerable.Range(1, 300).Select(i => string.Format("({0}, 'name {0}', {1}, {2}.5, NULL)", i, i * 1000003L, i));
            var bytes = SQLiteFile(
                "PRAGMA page_size = 512",
                "CREATE TABLE t (id INTEGER PRIMARY KEY, name TEXT, big INTEGER, half REAL, empty BLOB)",
                "INSERT INTO t VALUES " + string.Join(", ", rows),
                "CREATE TABLE `second` (`a b` TEXT, c CHECK (c <> 0))",
                "INSERT INTO `second` VALUES ('x', -1)",
                "CREATE INDEX ix ON t (name)",
                "CREATE VIEW v AS SELECT * FROM t");
            var node = NewFile("t.db", bytes);

            var db = Database.FromNode(node);

            Assert.Equal(new[] { "t", "second" }, db.Tables);
            var records = db.ReadTableRecords("t").ToList();
            Assert.Equal(300, records.Count);
            var last = records[299];
            Assert.Equal(new[] { "id", "name", "big", "half", "empty" }, last.Select(kv => kv.Key));
            // The INTEGER PRIMARY KEY column is stored as NULL: it reads the rowid.
            Assert.Equal(new object[] { 300L, "name 300", 300000900L, 300.5, null }, last.Select(kv => kv.Value.Value));
            var name = last[1].Value;
            Assert.Equal(8, name.Length);
            Assert.Equal("name 300", Encoding.UTF8.GetString(ReadAll(new MemoryRange(name.Source))));
            Assert.All(name.Source, chunk => Assert.Same(node.Data, chunk.BaseStream));
            var second = db.ReadTableRecords("SECOND").Single();
            Assert.Equal(new[] { "a b", "c" }, second.Select(kv => kv.Key));
            Assert.Equal(-1L, second[1].Value.Value);
        }

        [Fact]
        public void OnlyDataWithAnSQLiteHeaderIsADatabaseAndABrokenOneFailsAsItIsRead()
        {
            Assert.Null(Database.FromNode(NewFile("x.db", Concat(Bytes("SQLite format 2\0"), new byte[200]))));
            Assert.Null(Database.FromNode(NewFile("x.db", Bytes("SQLite format 3\0"))));
            Assert.Null(Database.FromNode(new Node("x.db", NodeType.File)));

            var bytes = SQLiteFile("PRAGMA page_size = 1024", "CREATE TABLE t (x)", "INSERT INTO t VALUES (1)");
            // Only the first page: the table's root page lies past the end.
            var cut = bytes.Take(1024).ToArray();
            var db = Database.FromNode(NewFile("cut.db", cut));
            Assert.Equal(new[] { "t" }, db.Tables);
            Assert.Throws<InvalidDataException>(() => db.ReadTableRecords("t").ToList());
        }

        [Fact]
        public void ImageGpsMetadataGivesALocationOnceAndNoneThatTheStoreAlreadyHolds()
        {
            Func<string, string, Node> photo = (name, latitude) =>
            {
                var node = NewFile(name, new byte[0]);
                node.MetaData["GPSLatitude"] = latitude;
                node.MetaData["GPSLatitudeRef"] = "S";
                node.MetaData["GPSLongitude"] = "0,7,30";
                node.MetaData["GPSLongitudeRef"] = "W";
                node.MetaData["DateTimeOriginal"] = "2015:06:01 10:20:30";
                return node;
            };
            var seen = photo("seen.jpg", "51,30,36");
            var fresh = photo("fresh.jpg", "10,0,0");
            var store = NewStore(seen, fresh, NewFile("plain.jpg", new byte[0]));
            store.Models.Add((Location)Step(new DataFilesHandler(), "GetImageLocation", seen));
            var plugin = new DataFilesHandler();
            plugin.Init(store, null, null);
            Step(plugin, "CreatLocationHashset", store.Models[typeof(Location)] as ModelCollection<Location>);

            Assert.Null(Step(plugin, "GetImageLocation", seen));
            Assert.Null(Step(plugin, "GetImageLocation", store.FileSystems["Data"].GetByPath("plain.jpg")));
            var location = (Location)Step(plugin, "GetImageLocation", fresh);
            Assert.Equal(-10.0, location.Position.Value.PositionLatitude.Value, 6);
            Assert.Equal(-0.125, location.Position.Value.PositionLongitude.Value, 6);
            Assert.Equal("fresh.jpg", location.Name.Value);
            Assert.Equal(new DateTime(2015, 6, 1, 10, 20, 30), location.TimeStamp.Value.Value.DateTime);
            // The same image again gives none.
            Assert.Null(Step(plugin, "GetImageLocation", fresh));
        }

        [Fact]
        public void AnImageWhoseGpsValuesAreSingleNumbersGivesNoLocation()
        {
            var node = NewFile("one.jpg", new byte[0]);
            node.MetaData["GPSLatitude"] = "51.5";
            node.MetaData["GPSLatitudeRef"] = "N";
            node.MetaData["GPSLongitude"] = "0.1";
            node.MetaData["GPSLongitudeRef"] = "W";

            Assert.Null(Step(new DataFilesHandler(), "GetImageLocation", node));
        }
    }
}
