using System.IO;
using System.Xml;
using System.Xml.Linq;
using Office.Core;
using Office.Core.Serialization;
using Xunit;

namespace Office.Spreadsheet.Tests
{
    /// <summary>
    /// Reading and writing document-property and extension XML, and undo history. (Number formats
    /// need WPF's Color, which Mono lacks, so they are not run here.)
    /// </summary>
    public class OfficeCoreTests
    {
        private const string ExtendedNs = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";

        private const string AppXml =
            "<Properties xmlns=\"" + ExtendedNs + "\" xmlns:vt=\"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes\">" +
            "<Application>Microsoft Excel</Application><DocSecurity>0</DocSecurity><ScaleCrop>false</ScaleCrop>" +
            "<HeadingPairs>\n  <vt:vector size=\"2\" baseType=\"variant\">\n    <vt:variant><vt:lpstr>Worksheets</vt:lpstr></vt:variant>" +
            "<vt:variant><vt:i4>2</vt:i4></vt:variant></vt:vector>\n</HeadingPairs>" +
            "<TitlesOfParts><vt:vector size=\"2\" baseType=\"lpstr\"><vt:lpstr>Sheet1</vt:lpstr><vt:lpstr>Sheet2</vt:lpstr></vt:vector></TitlesOfParts>" +
            "<Company>Acme</Company><LinksUpToDate>false</LinksUpToDate><SharedDoc>false</SharedDoc>" +
            "<HyperlinksChanged>false</HyperlinksChanged><AppVersion>12.0000</AppVersion></Properties>";

        private static T Read<T>(string xml, string ns) where T : IOfficeXmlSerializable, new()
        {
            using (XmlReader reader = new XmlTextReader(new StringReader(xml)))
            {
                return new ReadContext(reader, null, ns).ReadElement<T>();
            }
        }

        private static string Write(IOfficeXmlSerializable item, string ns)
        {
            StringWriter text = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(text))
            {
                item.WriteXml(new WriteContext(new XmlNamespace(null, ns, false), writer, null));
            }
            return text.ToString();
        }

        private static void AssertSameXml(string expected, string actual)
        {
            XElement e = Normalize(XElement.Parse(expected));
            XElement a = Normalize(XElement.Parse(actual));
            Assert.True(XNode.DeepEquals(e, a), "expected " + e + "\nactual " + a);
        }

        /// <summary>
        /// Names, attributes and content only: namespace declarations and attribute order drop out.
        /// </summary>
        private static XElement Normalize(XElement element)
        {
            XElement result = new XElement(element.Name);
            foreach (XAttribute attribute in element.Attributes())
            {
                if (!attribute.IsNamespaceDeclaration)
                    result.SetAttributeValue(attribute.Name, attribute.Value);
            }
            foreach (XNode node in element.Nodes())
            {
                XElement child = node as XElement;
                result.Add(child != null ? Normalize(child) : node);
            }
            return result;
        }

        [Fact]
        public void ExtendedProperties_ReadThenWritten_GiveTheSameXml()
        {
            ExtendedProperties properties = Read<ExtendedProperties>(AppXml, ExtendedNs);

            AssertSameXml(AppXml.Replace("\n  ", "").Replace("\n", ""), Write(properties, ExtendedNs));
        }

        [Fact]
        public void CoreProperties_ReadKnownDatesAndUnknownElements()
        {
            const string cpNs = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
            string coreXml =
                "<cp:coreProperties xmlns:cp=\"" + cpNs + "\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\" " +
                "xmlns:dcterms=\"http://purl.org/dc/terms/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">" +
                "<dc:title>Budget</dc:title><dc:creator>Ann</dc:creator><cp:extra>kept</cp:extra>" +
                "<dcterms:created xsi:type=\"dcterms:W3CDTF\">2011-02-03T04:05:06Z</dcterms:created></cp:coreProperties>";

            IOfficeXmlSerializable read = Read<CoreProperties>(coreXml, cpNs);
            CoreProperties properties = (CoreProperties)read;

            Assert.Equal("Budget", properties.Title);
            Assert.Equal("Ann", properties.Creator);
            Assert.Equal(new System.DateTime(2011, 2, 3, 4, 5, 6), properties.Created);
            AssertSameXml(coreXml, Write(read, cpNs));
        }

        [Fact]
        public void CoreProperties_StandardLastPrintedAndModified_AreRead()
        {
            const string cpNs = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
            string coreXml =
                "<cp:coreProperties xmlns:cp=\"" + cpNs + "\" xmlns:dcterms=\"http://purl.org/dc/terms/\" " +
                "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><cp:lastPrinted>2011-02-03T04:05:06Z</cp:lastPrinted>" +
                "<dcterms:modified xsi:type=\"dcterms:W3CDTF\">2012-03-04T05:06:07Z</dcterms:modified></cp:coreProperties>";

            CoreProperties properties = Read<CoreProperties>(coreXml, cpNs);

            Assert.Equal(new System.DateTime(2011, 2, 3, 4, 5, 6), properties.LastPrinted);
            Assert.Equal("2012-03-04T05:06:07Z", properties.Modified);
        }

        [Fact]
        public void ExtensionElement_KeepsAttributesTextAndNestedElements()
        {
            const string xml = "<x:ext xmlns:x=\"urn:x\" uri=\"{42}\"><x:a c=\"1\">text<x:b/></x:a>tail<x:empty/></x:ext>";

            ExtensionElement element = Read<ExtensionElement>(xml, "urn:x");

            Assert.Equal("ext", element.Name);
            Assert.Equal(3, element.Children.Count);
            Assert.Equal("tail", ((ExtensionText)element.Children[1]).Text);
            AssertSameXml(xml, Write(element, "urn:x"));
        }

        [Fact]
        public void Read_OfAnotherElementThanExpected_Throws()
        {
            string wrong = AppXml.Replace("vt:vector size=\"2\" baseType=\"variant\"", "vt:array").Replace("</vt:vector>\n", "</vt:array>\n");

            Assert.Throws<XmlException>(() => Read<ExtendedProperties>(wrong, ExtendedNs));
        }

        [Fact]
        public void UndoScope_UndoAndRedo_RestoreValuesAndMoveTheEntry()
        {
            UndoManager manager = new UndoManager();
            Holder cell = new Holder(manager, "a");

            using (manager.CreateUndoScope("Typing"))
            {
                cell.Set("b");
                cell.Set("c");
            }
            Assert.Single(manager.UndoStack);

            manager.Undo();
            Assert.Equal("a", cell.Value);
            Assert.Empty(manager.UndoStack);
            Assert.Single(manager.RedoStack);

            manager.Redo();
            Assert.Equal("c", cell.Value);
            Assert.Single(manager.UndoStack);
            Assert.Empty(manager.RedoStack);
        }

        [Fact]
        public void UndoScope_ANewEditClearsTheRedoHistory()
        {
            UndoManager manager = new UndoManager();
            Holder cell = new Holder(manager, "a");
            using (manager.CreateUndoScope("Typing"))
                cell.Set("b");
            manager.Undo();

            using (manager.CreateUndoScope("Typing"))
                cell.Set("x");

            Assert.Empty(manager.RedoStack);
            Assert.Single(manager.UndoStack);
        }

        [Fact]
        public void Undo_WithNothingToUndo_LeavesLaterUndoWorking()
        {
            UndoManager manager = new UndoManager();
            Holder cell = new Holder(manager, "a");
            Assert.Throws<System.InvalidOperationException>(() => manager.Undo());

            using (manager.CreateUndoScope("Typing"))
                cell.Set("b");
            manager.Undo();

            Assert.Equal("a", cell.Value);
        }

        /// <summary>
        /// A value that records the old value for undo whenever it is set, as document properties do.
        /// </summary>
        private sealed class Holder
        {
            private readonly UndoManager _manager;

            public Holder(UndoManager manager, string value)
            {
                _manager = manager;
                Value = value;
            }

            public string Value { get; private set; }

            public void Set(string value)
            {
                _manager.Add(new SetUnit(this, Value));
                Value = value;
            }

            private sealed class SetUnit : IUndoUnit
            {
                private readonly Holder _holder;
                private readonly string _value;

                public SetUnit(Holder holder, string value)
                {
                    _holder = holder;
                    _value = value;
                }

                public void Do()
                {
                    _holder.Set(_value);
                }

                public bool Merge(IUndoUnit unit)
                {
                    return false;
                }
            }
        }
    }
}
