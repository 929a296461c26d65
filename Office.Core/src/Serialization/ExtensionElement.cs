using System.Collections.Generic;
using System.Xml;

namespace Office.Core.Serialization
{
    /// <summary>
    /// Represents an Office extension element. An extension element is a well-formed
    /// XML that occurs as either an element within another extension element or at the
    /// child node of any Office element, which does not match the schema of the Office element that is its
    /// parent.
    /// </summary>
    [System.CLSCompliant(true)]
    public class ExtensionElement : ExtensionNode
    {
        private string _name;
        private string _namespaceUri;
        private string _prefix;
        private XmlNamespace ns;

        List<ExtensionAttribute> _attributes = new List<ExtensionAttribute>();
        /// <summary>
        /// Gets or sets a list of attributes.
        /// </summary>
        public List<ExtensionAttribute> Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        List<ExtensionNode> _children = new List<ExtensionNode>();

        /// <summary>
        /// Gets or sets a collection of nested nodes.
        /// </summary>
        public List<ExtensionNode> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        /// <summary>
        /// Gets or sets the name of the current extension element.  This will be the local name of the extension.
        /// The Prefix property contains the namespace prefix, if there is one.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the namespace of the extension element.
        /// </summary>
        public string NamespaceUri
        {
            get { return _namespaceUri; }
            set { _namespaceUri = value; }
        }

        /// <summary>
        /// Gets or sets the element's namespace prefix.
        /// </summary>
        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = value; }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            Name = context.Reader.LocalName;
            Prefix = context.Reader.Prefix;
            NamespaceUri = context.Reader.NamespaceURI;
            // Extension elements keep their own prefix and URI, and attributes are stored with
            // explicit namespaces, so attribute qualification is off here.
            this.ns = new XmlNamespace(Prefix, NamespaceUri, qualifiedAttributes: false);

            using (ReadContext child = context.Read(ns + Name))
            {
                if (context.Reader.HasAttributes)
                {
                    // The attributes are read off the parent reader before the child context
                    // advances into the content. Namespace declarations are skipped because the
                    // writer emits them again from the prefixes it uses.
                    context.Reader.MoveToFirstAttribute();
                    do
                    {
                        if (child.Reader.NamespaceURI != "http://www.w3.org/2000/xmlns/")
                        {
                            ExtensionAttribute extensionAttribute = new ExtensionAttribute
                            {
                                Name = child.Reader.LocalName,
                                Prefix = child.Reader.Prefix,
                                NamespaceUri = child.Reader.NamespaceURI,
                                Value = child.Reader.Value
                            };
                            Attributes.Add(extensionAttribute);
                        }
                    } while (context.Reader.MoveToNextAttribute());
                }

                // The loop runs until the child context reports no further node. Text nodes become
                // ExtensionText and every other node is read recursively as a nested
                // ExtensionElement, so document order is kept.
                while (child.ReaderLocalName != null)
                {
                    if (child.Reader.NodeType == XmlNodeType.Text)
                    {
                        Children.Add(new ExtensionText(child.Reader.Value));
                        // A text node has no element to consume, so the reader must be advanced
                        // here or the loop would never end.
                        child.Reader.Read();
                    }
                    else
                    {
                        Children.Add(child.ReadElement<ExtensionElement>());
                    }
                }
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            // This uses the namespace captured by ReadXmlCore, so it assumes the element was read
            // before it is written.
            using (WriteContext child = context.Write(ns + Name))
            {
                foreach (ExtensionAttribute attribute in Attributes)
                {
                    child.SetString(attribute.Namespace + attribute.Name, attribute.Value);
                }

                foreach (ExtensionNode node in Children)
                {
                    // Children are written through the outer context, not the child context, so
                    // they are emitted inside the open element.
                    context.WriteElement(node);
                }
            }
        }
    }
}
