using System.IO;
using System.Reflection;
using System.Xml;
using WPFComponents.Workspace.Command;
using Xunit;

namespace WPFComponents.Tests
{
    public class OpenFileCommandTests
    {
        [Fact]
        public void AReportWithANewlineAfterTheDeclarationIsAPAReport()
        {
            var isPAXmlReport = typeof(OpenFileCommand).GetMethod("IsPAXmlReport", BindingFlags.Static | BindingFlags.NonPublic);
            using (var reader = XmlReader.Create(new StringReader("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<project name=\"a\" />"),
                new XmlReaderSettings { CheckCharacters = false }))
            {
                Assert.True((bool)isPAXmlReport.Invoke(null, new object[] { reader }));
            }
        }
    }
}
