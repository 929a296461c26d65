using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using Data.Files;
using Data.Memory;
using Data.Models;
using Utils.Streams;
using Xunit;

namespace Data.Tests
{
    public class FileSystemTests
    {
        private static byte[] Bytes(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        private static string ReadAll(Stream stream)
        {
            stream.Position = 0;
            return new StreamReader(stream, Encoding.ASCII).ReadToEnd();
        }

        [Fact]
        public void StoreHoldsAnImageAndAFileSystemWhoseFilesReadBackTheirBytesThroughTheImage()
        {
            var project = TestStore.NewProject();
            var store = project.DataStore;

            var image = new Image("phone", "phone.bin") { Memory = new MemoryNode("phone", new[] { new Chunk(new MemoryStream(Bytes("HEADERhello worldTRAILER")), 0, 24) }) };
            store.Images.Add(image);

            var fileSystem = new FileSystem("Data");
            var folder = Node.CreateDirectory();
            folder.Name = "docs";
            var file = Node.CreateFile();
            file.Name = "a.txt";
            file.Data = image.Memory.GetSubRange(6, 11);
            folder.Children.Add(file);
            fileSystem.Children.Add(folder);
            store.FileSystems.Add(fileSystem);

            Assert.Same(image.Memory, store.MemoryRanges.Single());
            Assert.Same(store, image.Memory.DataStore);
            Assert.Same(store, fileSystem.DataStore);

            var found = store.FileSystems["Data"].GetByPath("docs/a.txt");
            Assert.Same(file, found);
            Assert.Same(fileSystem, found.FileSystem);
            Assert.Equal("/docs/a.txt", found.AbsolutePath);
            Assert.Equal(11, found.Size);
            Assert.Equal("hello world", ReadAll(found.Data));
            Assert.Equal(new[] { fileSystem, folder, file }, found.GetHierarchy());
            Assert.Equal(new Node[] { folder, file }, fileSystem.GetAllNodes());
            Assert.Equal(new[] { file }, fileSystem.GetAllNodes(NodeType.File));
        }

        [Fact]
        public void AMemoryStaysWhileAnotherImageStillUsesIt()
        {
            var store = TestStore.NewProject().DataStore;
            var memory = new MemoryNode("phone", new[] { new Chunk(new MemoryStream(Bytes("data")), 0, 4) });
            var first = new Image("a", "a.bin") { Memory = memory };
            store.Images.Add(first);
            store.Images.Add(new Image("b", "b.bin") { Memory = memory });
            store.Images.Remove(first);
            Assert.Same(memory, store.MemoryRanges.Single());
        }

        [Fact]
        public void PathsIgnoreLeadingAndDoubledSlashesAndGlobFindsEveryNodeOfAPattern()
        {
            var fileSystem = new FileSystem("fs");
            var dir = new Node("a", NodeType.Directory);
            var intact = new Node("x.db", NodeType.File);
            var deleted = new Node("x.db", NodeType.File) { Deleted = DeletedState.Deleted };
            var other = new Node("y.txt", NodeType.File);
            dir.Children.AddRange(new[] { intact, deleted, other });
            fileSystem.Children.Add(dir);

            Assert.Same(fileSystem, fileSystem.GetByPath(""));
            Assert.Same(dir, fileSystem.GetByPath("/a/"));
            Assert.Same(intact, fileSystem.GetByPath("a//x.db"));
            Assert.Null(fileSystem.GetByPath("a/missing"));
            Node node;
            Assert.False(fileSystem.TryGetByPath("b/x.db", out node));

            Assert.Equal(new[] { intact, deleted }, fileSystem.Glob("/a/x.db"));
            Assert.Equal(new[] { intact, deleted, other }, fileSystem.Glob("a/*.*"));
            Assert.Equal(new[] { other }, fileSystem.Glob("?/y.t?t"));
            Assert.Same(dir, fileSystem.GetFirstNode("a", NodeType.Directory));
            Assert.Null(fileSystem.GetFirstNode("a", NodeType.File));
        }

        [Fact]
        public void ChangesOfAnyChildrenListReachTheFileSystemWithTheirOwner()
        {
            var fileSystem = new FileSystem("fs");
            var dir = new Node("a", NodeType.Directory);
            fileSystem.Children.Add(dir);
            var seen = new List<KeyValuePair<Node, NotifyCollectionChangedAction>>();
            fileSystem.NodeCollectionChanged += (owner, e) => seen.Add(new KeyValuePair<Node, NotifyCollectionChangedAction>(owner, e.Action));

            var file = new Node("f", NodeType.File);
            dir.Children.Add(file);
            dir.Children.Remove(file);

            Assert.Equal(new[]
            {
                new KeyValuePair<Node, NotifyCollectionChangedAction>(dir, NotifyCollectionChangedAction.Add),
                new KeyValuePair<Node, NotifyCollectionChangedAction>(dir, NotifyCollectionChangedAction.Remove)
            }, seen);
            Assert.Null(file.Parent);
        }

        [Fact]
        public void LinksResolveAbsoluteAndRelativeTargets()
        {
            var fileSystem = new FileSystem("fs");
            var bin = new Node("bin", NodeType.Directory);
            var etc = new Node("etc", NodeType.Directory);
            var target = new Node("sh", NodeType.File);
            bin.Children.Add(target);
            var relative = new Link("sh-rel") { LinkPath = "../bin/./sh" };
            var absolute = new Link("sh-abs") { LinkPath = "/bin/sh" };
            var broken = new Link("none") { LinkPath = "/nowhere" };
            etc.Children.AddRange(new Node[] { relative, absolute, broken });
            fileSystem.Children.AddRange(new[] { bin, etc });

            Assert.Same(target, relative.GetNode());
            Assert.Same(target, absolute.GetNode());
            Assert.Null(broken.GetNode());
            Assert.Equal(NodeType.Link, relative.Type);
        }
    }

    public class MemoryRangeTests
    {
        [Fact]
        public void ARangeReadsItsChunksEndToEndAcrossStreamsAndAsPythonFile()
        {
            var first = new MemoryStream(Encoding.ASCII.GetBytes("xxABCxx"));
            var second = new MemoryStream(Encoding.ASCII.GetBytes("DEF"));
            var range = new MemoryRange(new[] { new Chunk(first, 2, 3), new Chunk(second, 0, 3) });

            Assert.Equal(6, range.Length);
            Assert.Equal(2, range.ChunkCount);
            Assert.Equal("ABCDEF", range.read());
            range.seek(2);
            Assert.Equal("CD", range.read(2));
            Assert.Equal(4, range.tell());
            range.seek(-1, 2);
            Assert.Equal("F", range.read());
            Assert.Equal("BCD", new StreamReader(range.GetSubRange(1, 3)).ReadToEnd());
        }

        [Fact]
        public void MemoryKeyNamesTheImageAndTheHexOffsetBelowNestedRanges()
        {
            var image = new MemoryNode("img", new[] { new Chunk(new MemoryStream(new byte[0x400]), 0, 0x400) });
            var fileData = image.GetSubRange(0x100, 0x80);
            var fieldSource = fileData.GetSubRange(0x20, 0x10);

            Assert.Equal("[img:120(10)]", Model.GetMemoryKey(fieldSource));
            Assert.Null(Model.GetMemoryKey(new MemoryRange(new List<Chunk>())));
            Assert.Null(Model.GetMemoryKey(new MemoryRange(new Chunk(new MemoryStream(new byte[4]), 0, 4))));
        }

        [Fact]
        public void UsersAndHighlightsAreTrackedOnlyWhilePreparingForHighlights()
        {
            var image = new MemoryNode("img", new[] { new Chunk(new MemoryStream(new byte[100]), 0, 100) });
            MemoryRange.PrepareForHighlights = false;
            var unseen = image.GetSubRange(0, 10);
            MemoryRange.PrepareForHighlights = true;
            try
            {
                var file = image.GetSubRange(40, 20);
                var field = file.GetSubRange(5, 4);

                Assert.Equal(new[] { file }, image.GetUsers(0, 100));
                Assert.Empty(image.GetUsers(0, 40));

                var direct = image.GetUsingChunks(0, 100, false).Single();
                Assert.Same(file, direct.A);
                Assert.Equal(40, direct.B.Offset);
                Assert.Equal(20, direct.B.Length);

                var nested = image.GetUsingChunks(0, 100).Single(p => p.A == field);
                Assert.Equal(45, nested.B.Offset);
                Assert.Equal(4, nested.B.Length);

                // The field's bytes as they lie in the file's data and in the image.
                var inFile = field.GetHighlights(file).Single();
                Assert.Equal(5, inFile.Offset);
                Assert.Equal(4, inFile.Length);
                Assert.Same(field, ((OwnedChunk)inFile).Owner);
                Assert.Equal(45, field.GetHighlights(image).Single().Offset);
                Assert.Empty(field.GetHighlights(unseen));

                field.Dispose();
                Assert.True(field.IsDisposed);
                Assert.Empty(file.GetUsers(0, 20));
            }
            finally
            {
                MemoryRange.PrepareForHighlights = false;
            }
        }

        [Fact]
        public void MemoryNodesKnowTheirPlaceAndCloseTheirStreams()
        {
            var stream = new MemoryStream(new byte[8]);
            var root = new MemoryNode("root", new[] { new Chunk(stream, 0, 8) });
            var part = new MemoryNode("part", new[] { new Chunk(root, 2, 4) });
            root.Children.Add(part);

            Assert.Same(root, part.Parent);
            Assert.Equal(new[] { root, part }, part.GetHierarchy());
            Assert.Equal("part", MemoryRangeUtil.GetName(part));
            Assert.Equal(string.Empty, MemoryRangeUtil.GetName(null));

            root.Dispose();
            Assert.True(part.IsDisposed);
            Assert.False(stream.CanRead);
        }
    }
}
