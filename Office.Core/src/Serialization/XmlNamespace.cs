namespace Office.Core.Serialization
{
    /// <summary>
    /// Allows XmlQualifiedNames to be constructed from a string for an XML local name.
    /// For example, to construct a new element "c:name", where 'c' is the prefix
    /// for 'http://schemas.example/namespace', simply use: new XmlNamespace("c", "http://schemas.example/namespace") + "name";
    /// </summary>
    public struct XmlNamespace
    {
        private readonly string _prefix;
        private readonly string _namespaceUri;
        private readonly bool _qualifiedAttributes;

        /// <summary>
        /// qualifiedAttributes records whether attributes created from this namespace should also
        /// carry the prefix.
        /// </summary>
        public XmlNamespace(string prefix, string namespaceUri, bool qualifiedAttributes)
        {
            this._prefix = prefix;
            this._namespaceUri = namespaceUri;
            this._qualifiedAttributes = qualifiedAttributes;
        }

        public static XmlQualifiedName operator +(XmlNamespace ns, string name)
        {
            // This is the operator that lets ns + "name" build a qualified name.
            return new XmlQualifiedName(ns, name);
        }

        public string Prefix
        {
            get { return _prefix; }
        }

        public string NamespaceUri
        {
            get { return _namespaceUri; }
        }

        public bool QualifiedAttributes
        {
            get { return _qualifiedAttributes; }
        }
    }
}
