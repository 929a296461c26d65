using System.IO;
using System.Linq;
using System.IO.Packaging;
using System.Xml;
using System.Xml.Linq;
using Office.Core.Serialization;
using Xunit;

namespace Office.Drawing.Tests
{
    /// <summary>
    /// Reading and writing through the library's contexts, and comparing XML by names, attributes
    /// and content (namespace declarations and attribute order drop out).
    /// </summary>
    internal static class XmlAssert
    {
        public static T Read<T>(string xml, PackagePart part = null) where T : IOfficeXmlSerializable, new()
        {
            using (XmlReader reader = new XmlTextReader(new StringReader(xml)))
            {
                return new ReadContext(reader, part).ReadElement<T>();
            }
        }

        public static string Write(IOfficeXmlSerializable item, XmlNamespace ns, PackagePart part = null)
        {
            StringWriter text = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(text))
            {
                item.WriteXml(new WriteContext(ns, writer, part));
            }
            return text.ToString();
        }

        public static void SameXml(string expected, string actual)
        {
            XElement e = Normalize(XElement.Parse(expected));
            XElement a = Normalize(XElement.Parse(actual));
            Assert.True(XNode.DeepEquals(e, a), "expected " + e + "\nactual " + a);
        }

        private static XElement Normalize(XElement element)
        {
            XElement result = new XElement(element.Name);
            foreach (XAttribute attribute in element.Attributes().OrderBy(a => a.Name.ToString()))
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
    }
}
