/*
 * Pairs an XmlNamespace with a local name, and neither can change after construction. Instances
 * can only be created inside this assembly through the internal constructor.
 */
namespace Office.Core.Serialization
{
    public class XmlQualifiedName
    {
        private readonly string _localName;
        private readonly XmlNamespace _namespace;

        internal XmlQualifiedName(XmlNamespace ns, string localName)
        {
            _namespace = ns;
            _localName = localName;
        }

        public string LocalName { get { return _localName; } }

        public XmlNamespace Namespace { get { return _namespace; } }
    }
}
