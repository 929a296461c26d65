using System.Xml.Linq;

namespace Utils.Extensions
{
    public static class XElementExtensions
    {
        /// <summary>
        /// The value of the attribute with the given name, or an empty string when the element has
        /// none (as XmlElement.GetAttribute does).
        /// </summary>
        public static string GetAttribute(this XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute != null ? attribute.Value : string.Empty;
        }
    }
}
