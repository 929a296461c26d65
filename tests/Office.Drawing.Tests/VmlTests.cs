using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Text;
using System.Xml;
using Office.Core.Serialization;
using Office.Vml;
using Office.Vml.Serialization;
using Office.Vml.Spreadsheet;
using Xunit;

namespace Office.Drawing.Tests
{
    using Shape = Office.Vml.Shape;
    using ShapeType = Office.Vml.ShapeType;
    using Style = Office.Vml.Style;

    /// <summary>
    /// VML drawings as spreadsheets keep their cell comments in: shape types, shapes and their
    /// spreadsheet data, read item by item as the VML instance provider gives them.
    /// </summary>
    public class VmlTests
    {
        private const string Namespaces =
            "xmlns:v='urn:schemas-microsoft-com:vml' xmlns:o='urn:schemas-microsoft-com:office:office' xmlns:x='urn:schemas-microsoft-com:office:excel'";

        private const string ShapeLayout = "<o:shapelayout v:ext='edit'><o:idmap v:ext='edit' data='1'/></o:shapelayout>";

        private const string CommentType =
            "<v:shapetype id='_x0000_t202' coordsize='21600,21600' o:spt='202' path='m,l,21600r21600,l21600,xe'>" +
            "<v:stroke joinstyle='miter'/><v:path o:connecttype='rect'/></v:shapetype>";

        private const string CommentShape =
            "<v:shape id='_x0000_s1025' type='#_x0000_t202' style='position:absolute;margin-left:59.25pt;width:108pt;visibility:hidden' " +
            "fillcolor='#ffffe1' o:insetmode='auto'><v:fill color2='#ffffe1'/><v:path o:connecttype='none'/>" +
            "<v:textbox style='mso-direction-alt:auto'><div style='text-align:left'>Note</div></v:textbox>" +
            "<x:ClientData ObjectType='Note'><x:MoveWithCells/><x:Anchor>1, 15, 0, 2, 3, 15, 3, 16</x:Anchor>" +
            "<x:AutoFill>False</x:AutoFill><x:Row>4</x:Row><x:Column>2</x:Column></x:ClientData></v:shape>";

        private static List<IOfficeXmlSerializable> ReadDrawing(ReadContext document)
        {
            var items = new List<IOfficeXmlSerializable>();
            var provider = new VmlInstanceProvider();
            using (new VmlReadContext(document))
            using (ReadContext root = document.Read("xml"))
            {
                while (root.ReaderLocalName != null)
                    items.Add(provider.ReadInstance(root));
            }
            return items;
        }

        private static List<IOfficeXmlSerializable> ReadDrawing(string xml)
        {
            using (XmlReader reader = new XmlTextReader(new StringReader(xml)))
                return ReadDrawing(new ReadContext(reader, null));
        }

        private static string WriteDrawing(IEnumerable<IOfficeXmlSerializable> items, PackagePart part = null)
        {
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
            using (var root = new WriteContext("xml", null, null, writer, part))
            {
                foreach (var item in items)
                    item.WriteXml(root);
            }
            return text.ToString();
        }

        [Fact]
        public void CommentDrawing_ReadThenWritten_GivesTheSameXml()
        {
            string xml = "<xml " + Namespaces + ">" + ShapeLayout + CommentType + CommentShape + "</xml>";

            List<IOfficeXmlSerializable> items = ReadDrawing(xml);

            Shape shape = Assert.IsType<Shape>(items[2]);
            Assert.Same(items[1], shape.Type);
            ClientData data = shape.GetElement<ClientData>();
            Assert.Equal(ObjectType.Note, data.ObjectType);
            Assert.Equal(4, data.Row);
            Assert.Equal(2, data.Column);
            Assert.Equal("hidden", shape.Style.GetValue("visibility"));
            XmlAssert.SameXml(xml, WriteDrawing(items));
        }

        [Fact]
        public void ShapeDefaults_WithAnUnknownChild_FailToReadInsteadOfHanging()
        {
            string xml = "<xml " + Namespaces + "><o:shapedefaults v:ext='edit' spidmax='1026'><o:unknown/></o:shapedefaults></xml>";

            Assert.Equal("unknown", Assert.Throws<NotImplementedException>(() => ReadDrawing(xml)).Message);
        }

        [Fact]
        public void Shape_BeforeItsShapeType_GetsItOnceTheTypeIsRead()
        {
            List<IOfficeXmlSerializable> items = ReadDrawing("<xml " + Namespaces + ">" + CommentShape + CommentType + "</xml>");

            Assert.Same(items[1], ((Shape)items[0]).Type);
            Assert.Equal("_x0000_t202", ((ShapeType)items[1]).Id);
        }

        [Fact]
        public void ClientData_RowAndColumnSetInCode_AreAddedOnceAndReplacedAfter()
        {
            var data = new ClientData { ObjectType = ObjectType.Note };
            Assert.Equal(-1, data.Row);

            data.Row = 1;
            data.Column = 7;
            data.Row = 3;

            XmlAssert.SameXml("<x:ClientData xmlns:x='urn:schemas-microsoft-com:office:excel' ObjectType='Note'><x:Row>3</x:Row><x:Column>7</x:Column></x:ClientData>",
                              XmlAssert.Write(data, VmlConstants.VmlNamespace));
        }

        /// <summary>
        /// A package whose sheet part relates to a VML drawing part by rId2.
        /// </summary>
        private static PackagePart CreateSheetWithDrawing(Package package)
        {
            PackagePart sheet = package.CreatePart(new Uri("/xl/worksheets/sheet1.xml", UriKind.Relative), "application/xml");
            PackagePart vml = package.CreatePart(new Uri("/xl/drawings/vmlDrawing1.vml", UriKind.Relative), VmlConstants.VmlContentType);
            byte[] bytes = Encoding.UTF8.GetBytes("<xml " + Namespaces + ">" + CommentType + CommentShape + "</xml>");
            using (Stream stream = vml.GetStream())
                stream.Write(bytes, 0, bytes.Length);
            sheet.CreateRelationship(new Uri("../drawings/vmlDrawing1.vml", UriKind.Relative), TargetMode.Internal,
                                     VmlConstants.VmlRelationshipUri, "rId2");
            return sheet;
        }

        private static List<IOfficeXmlSerializable> ReadItems(ReadContext drawing)
        {
            var items = new List<IOfficeXmlSerializable>();
            using (ReadContext root = drawing.Read("xml"))
            {
                while (root.ReaderLocalName != null)
                    items.Add(new VmlInstanceProvider().ReadInstance(root));
            }
            return items;
        }

        [Fact]
        public void Drawing_ReadFromTheSheetsRelatedPart_SharesTheShapeTypesOfTheRead()
        {
            using (Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite))
            using (XmlReader reader = new XmlTextReader(new StringReader("<worksheet/>")))
            {
                var sheetContext = new ReadContext(reader, CreateSheetWithDrawing(package));
                using (new VmlReadContext(sheetContext))
                using (RelatedReadContext drawing = sheetContext.OpenRelatedContext("rId2", VmlConstants.VmlNamespaceUri))
                {
                    Assert.Equal("/xl/drawings/vmlDrawing1.vml", drawing.Part.Uri.OriginalString);
                    Assert.Equal("rId2", drawing.Relationship.Id);
                    List<IOfficeXmlSerializable> items = ReadItems(drawing);
                    Assert.Same(items[0], ((Shape)items[1]).Type);
                }
            }
        }

        [Fact]
        public void RelatedPart_AfterReset_IsReadAgainFromItsRoot()
        {
            using (Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite))
            using (XmlReader reader = new XmlTextReader(new StringReader("<worksheet/>")))
            {
                var sheetContext = new ReadContext(reader, CreateSheetWithDrawing(package));
                using (new VmlReadContext(sheetContext))
                using (RelatedReadContext drawing = sheetContext.OpenRelatedContext("rId2", VmlConstants.VmlNamespaceUri))
                {
                    ReadItems(drawing);
                    drawing.Reset();
                    List<IOfficeXmlSerializable> again = ReadItems(drawing);

                    Assert.Equal(2, again.Count);
                    Assert.Equal("_x0000_t202", ((ShapeType)again[0]).Id);
                }
            }
        }

        [Fact]
        public void Group_ReadThenWritten_KeepsItsShapeElements()
        {
            string xml = "<xml " + Namespaces + "><v:group id='_x0000_s1026' coordsize='100,100'><o:lock v:ext='edit'/>" +
                         "<v:rect id='_x0000_s1027'/></v:group></xml>";

            XmlAssert.SameXml(xml, WriteDrawing(ReadDrawing(xml)));
        }

        [Fact]
        public void OleObjects_ALinkedOneIsRead_AnEmbeddedOneIsWrittenWithTheOleObjectType()
        {
            const string oleObjectType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject";
            using (Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite))
            {
                PackagePart drawing = package.CreatePart(new Uri("/xl/drawings/vmlDrawing1.vml", UriKind.Relative), VmlConstants.VmlContentType);
                drawing.CreateRelationship(new Uri("file:///C:/Book.xlsx"), TargetMode.External, oleObjectType, "rId1");
                PackagePart bin = package.CreatePart(new Uri("/xl/embeddings/oleObject1.bin", UriKind.Relative), "application/vnd.openxmlformats-officedocument.oleObject");
                using (Stream stream = bin.GetStream())
                    stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
                drawing.CreateRelationship(new Uri("../embeddings/oleObject1.bin", UriKind.Relative), TargetMode.Internal, oleObjectType, "rId2");
                string xml = "<xml " + Namespaces + " xmlns:r='" + OfficeConstants.RelationshipNamespace.NamespaceUri + "'>" +
                             "<o:OLEObject Type='Link' ProgID='Excel.Sheet.12' ShapeID='_x0000_s1025' r:id='rId1'/>" +
                             "<o:OLEObject Type='Embed' ProgID='Package' ShapeID='_x0000_s1026' r:id='rId2'/></xml>";

                List<IOfficeXmlSerializable> items;
                using (XmlReader reader = new XmlTextReader(new StringReader(xml)))
                    items = ReadDrawing(new ReadContext(reader, drawing));

                PackagePart written = package.CreatePart(new Uri("/xl/drawings/vmlDrawing2.vml", UriKind.Relative), VmlConstants.VmlContentType);
                WriteDrawing(new[] { items[1] }, written);
                foreach (PackageRelationship relationship in written.GetRelationships())
                    Assert.Equal(oleObjectType, relationship.RelationshipType);
                Assert.Single(written.GetRelationships());
            }
        }

        [Fact]
        public void Style_ValuesAreFoundWithoutRegardToCaseAndReplacedInPlace()
        {
            Style style = Style.Parse(" position:absolute ; Width:108pt;;height:59.25pt");

            Assert.Equal("108pt", style.GetValue("width"));
            Assert.Null(style.GetValue("margin-top"));
            style.SetValue("WIDTH", "90pt");
            style.SetValue("margin-top", "3pt");
            Assert.Equal("position:absolute;Width:90pt;height:59.25pt;margin-top:3pt", style.ToString());
            Assert.Null(Style.Parse(null));
        }
    }
}
