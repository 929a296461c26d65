/*
 * Extension methods for reading XML attributes: a plain lookup that returns null when the
 * attribute is missing, and a Guid lookup that requires it.
 */
using System;
using System.Xml.Linq;

namespace Logic.Services.Configuration.Legacy
{
    static class  ReaderHelpers
    {
        public static string GetAttribute(this XElement item, string attributeName)
        {
            XAttribute result = item.Attribute(attributeName);
            if (result == null)
            {
                return null;
            }

            return result.Value;
        }

        public static Guid GetGuidAttribute(this XElement item, string attributeName)
        {
            string id = item.GetAttribute(attributeName);

            // A missing or empty attribute throws ArgumentException naming the attribute and the
            // element. Malformed text throws FormatException from the Guid constructor.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException(string.Format("Could not fetch attribute '{0}' from element {1}", attributeName, item.Name));
            }

            return new Guid(id);
        }
    }
}
