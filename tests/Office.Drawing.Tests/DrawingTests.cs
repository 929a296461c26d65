using System;
using System.IO;
using System.IO.Packaging;
using System.Xml;
using System.Xml.Linq;
using Office.Core.Serialization;
using Office.Drawing.Media;
using Office.Drawing.Serialization;
using Xunit;

namespace Office.Drawing.Tests
{
    /// <summary>
    /// DrawingML parts that need no WPF types (colours, brushes and geometry need PresentationCore,
    /// which Mono lacks, so they are not run here).
    /// </summary>
    public class DrawingTests
    {
        private const string A = "http://schemas.openxmlformats.org/drawingml/2006/main";
        private const string R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        [Fact]
        public void Scene3D_ReadThenWritten_GivesTheSameXml()
        {
            string xml = "<a:scene3d xmlns:a='" + A + "'>" +
                         "<a:camera prst='perspectiveRelaxedModerately' fov='2700000' zoom='90000'><a:rot lat='300000' lon='1200000' rev='0'/></a:camera>" +
                         "<a:lightRig rig='threePt' dir='t'><a:rot lat='0' lon='0' rev='1200000'/></a:lightRig></a:scene3d>";

            Scene3D scene = XmlAssert.Read<Scene3D>(xml);

            Assert.Equal(PresetCameraType.PerspectiveRelaxedModerately, scene.Camera.Preset);
            Assert.Equal(1200000, scene.Camera.Rotation.Longitude);
            XmlAssert.SameXml(xml, XmlAssert.Write(scene, DrawingConstants.DrawingNamespace));
        }

        [Fact]
        public void Camera_DefaultZoomAndMissingFieldOfView_AreLeftOut()
        {
            Scene3D scene = XmlAssert.Read<Scene3D>("<a:scene3d xmlns:a='" + A + "'><a:camera prst='orthographicFront' zoom='100000'/><a:lightRig rig='balanced' dir='tl'/></a:scene3d>");

            Assert.Null(scene.Camera.FieldOfView);
            XmlAssert.SameXml("<a:scene3d xmlns:a='" + A + "'><a:camera prst='orthographicFront'/><a:lightRig rig='balanced' dir='tl'/></a:scene3d>",
                              XmlAssert.Write(scene, DrawingConstants.DrawingNamespace));
        }

        [Fact]
        public void Hyperlink_WrittenToAnotherPart_PointsAtTheSameTargetThroughANewRelationship()
        {
            using (Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite))
            {
                PackagePart source = package.CreatePart(new Uri("/xl/drawings/drawing1.xml", UriKind.Relative), "application/xml");
                PackagePart target = package.CreatePart(new Uri("/xl/drawings/drawing2.xml", UriKind.Relative), "application/xml");
                source.CreateRelationship(new Uri("http://example.com/report", UriKind.Absolute), TargetMode.External,
                                          OfficeConstants.HyperlinkRelationshipType, "rId7");
                string xml = "<xdr:cNvPr xmlns:xdr='http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing' xmlns:a='" + A +
                             "' xmlns:r='" + R + "' id='3' name='Picture 2' descr='logo'><a:hlinkClick r:id='rId7' tooltip='Open'/></xdr:cNvPr>";

                NonVisualDrawingProperties properties = XmlAssert.Read<NonVisualDrawingProperties>(xml, source);
                string written = XmlAssert.Write(properties, new XmlNamespace("xdr", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing", false), target);

                Assert.Equal(3, properties.Id);
                Assert.Equal("http://example.com/report", properties.HyperlinkClick.Target);
                PackageRelationship relationship = Assert.Single(target.GetRelationships());
                Assert.Equal(TargetMode.External, relationship.TargetMode);
                Assert.Equal("http://example.com/report", relationship.TargetUri.OriginalString);
                XmlAssert.SameXml(xml.Replace("rId7", relationship.Id), written);
            }
        }

        [Fact]
        public void Hyperlink_WithAnEmptyId_KeepsItAndMakesNoRelationship()
        {
            using (Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite))
            {
                PackagePart part = package.CreatePart(new Uri("/drawing.xml", UriKind.Relative), "application/xml");
                string xml = "<a:cNvPr xmlns:a='" + A + "' xmlns:r='" + R + "' id='1' name='Button'><a:hlinkClick r:id='' action='ppaction://noaction'/></a:cNvPr>";

                NonVisualDrawingProperties properties = XmlAssert.Read<NonVisualDrawingProperties>(xml, part);
                string written = XmlAssert.Write(properties, DrawingConstants.DrawingNamespace, part);

                Assert.Null(properties.HyperlinkClick.Target);
                Assert.Empty(part.GetRelationships());
                XmlAssert.SameXml(xml, written);
            }
        }

        [Fact]
        public void EmbeddedWavAudio_BuiltInClip_StaysBuiltInWhenWritten()
        {
            using (Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite))
            {
                PackagePart part = package.CreatePart(new Uri("/drawing.xml", UriKind.Relative), "application/xml");
                PackagePart wav = package.CreatePart(new Uri("/media/chime.wav", UriKind.Relative), "audio/wav");
                using (Stream stream = wav.GetStream())
                    stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
                part.CreateRelationship(wav.Uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/audio", "rId1");
                // The clip type is internal; it is made by name, as MediaObject.ReadOptionalMedia does for wavAudioFile.
                Type type = typeof(MediaObject).Assembly.GetType("Office.Drawing.Media.EmbeddedWavAudioFile");
                string xml = "<a:wavAudioFile xmlns:a='" + A + "' xmlns:r='" + R + "' r:embed='rId1' name='chime' builtIn='1'/>";

                MediaObject clip;
                using (XmlReader reader = new XmlTextReader(new StringReader(xml)))
                    clip = new ReadContext(reader, part).ReadElement(() => (MediaObject)Activator.CreateInstance(type, true));
                XElement written = XElement.Parse(XmlAssert.Write(clip, DrawingConstants.DrawingNamespace, part));

                Assert.Equal("1", (string)written.Attribute("builtIn"));
            }
        }
    }
}
