using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Office.Core.Serialization
{
    /// <summary>
    /// Reads one element scope of an XML part, forward only; the counterpart of WriteContext.
    /// Read opens a child element and returns its context, which sits on the start element so its
    /// attributes can be read, and enters the content on the first look at the children. Dispose
    /// skips whatever the child left unread and moves past its end tag, so child contexts must be
    /// disposed in nesting order. Child contexts share the XmlReader, the part and the data
    /// dictionary.
    /// </summary>
    public class ReadContext : IDisposable
    {
        /// <summary>
        /// Where a context stands in its element. Views made by SwitchNamespace share it with the
        /// context they came from.
        /// </summary>
        private sealed class Scope
        {
            public readonly int Depth;
            public bool Entered;
            public bool Empty;

            public Scope(int depth, bool entered)
            {
                Depth = depth;
                Entered = entered;
            }
        }

        internal XmlReader _reader;
        private readonly PackagePart _part;
        private readonly Scope _scope;
        private readonly string _prefix;
        private readonly string _namespaceUri;
        private readonly bool _qualifiedAttributes;
        private Dictionary<object, object> _values;

        public ReadContext(XmlReader reader, PackagePart part)
            : this(reader, part, null)
        {
        }

        /// <summary>
        /// A document context: its children are the root elements of the reader.
        /// </summary>
        public ReadContext(XmlReader reader, PackagePart part, string namespaceUri)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            _reader = reader;
            _part = part;
            _namespaceUri = namespaceUri;
            _scope = new Scope(-1, true);
            _values = new Dictionary<object, object>();
        }

        /// <summary>
        /// Starts this document context again on a new reader, before the first root element.
        /// </summary>
        protected void Restart(XmlReader reader)
        {
            _reader = reader;
            _scope.Entered = true;
            _scope.Empty = false;
        }

        private ReadContext(ReadContext parent, Scope scope, string prefix, string namespaceUri, bool qualifiedAttributes)
        {
            _reader = parent._reader;
            _part = parent._part;
            _values = parent._values;
            _scope = scope;
            _prefix = prefix;
            _namespaceUri = namespaceUri;
            _qualifiedAttributes = qualifiedAttributes;
        }

        public XmlReader Reader
        {
            get { return _reader; }
        }

        public PackagePart Part
        {
            get { return _part; }
        }

        public string NamespaceUri
        {
            get { return _namespaceUri; }
        }

        public XmlNamespace Namespace
        {
            get { return new XmlNamespace(_prefix, _namespaceUri, _qualifiedAttributes); }
        }

        /// <summary>
        /// False once the reader can go no further: it ended the document, was closed or met an
        /// error, so nothing more of the element can be read.
        /// </summary>
        public bool IsValid
        {
            get { return _reader.ReadState == ReadState.Initial || _reader.ReadState == ReadState.Interactive; }
        }

        #region Position

        /// <summary>
        /// Local name of the current child node: an element's name, "" for text, and null once the
        /// element has no more children.
        /// </summary>
        public string ReaderLocalName
        {
            get
            {
                if (!MoveToChild())
                {
                    return null;
                }
                if (_reader.EOF || _reader.NodeType == XmlNodeType.EndElement || _reader.Depth <= _scope.Depth)
                {
                    return null;
                }
                return _reader.LocalName;
            }
        }

        /// <summary>
        /// Ends the attribute reading of this element and moves to its first child.
        /// </summary>
        public void PassAttributes()
        {
            EnterContent();
        }

        /// <summary>
        /// Moves the reader past whitespace and comments onto the current child node; false for an
        /// empty element.
        /// </summary>
        private bool MoveToChild()
        {
            EnterContent();
            if (_scope.Empty)
            {
                return false;
            }
            _reader.MoveToContent();
            return true;
        }

        private void EnterContent()
        {
            if (_scope.Entered)
            {
                return;
            }
            _scope.Entered = true;
            _reader.MoveToElement();
            if (_reader.IsEmptyElement)
            {
                _scope.Empty = true;
            }
            else
            {
                _reader.Read();
            }
        }

        /// <summary>
        /// Skips the rest of this element, then moves past its end tag.
        /// </summary>
        public virtual void Dispose()
        {
            if (_scope.Depth < 0)
            {
                return;
            }
            _reader.MoveToElement();
            if (!_scope.Entered || _scope.Empty)
            {
                _reader.Skip();
                return;
            }
            while (!_reader.EOF && !(_reader.NodeType == XmlNodeType.EndElement && _reader.Depth == _scope.Depth))
            {
                if (_reader.NodeType == XmlNodeType.Element)
                {
                    _reader.Skip();
                }
                else
                {
                    _reader.Read();
                }
            }
            _reader.Read();
        }

        #endregion

        #region Opening elements

        /// <summary>
        /// Opens the current child, which must be the named element. The child keeps this
        /// context's namespace.
        /// </summary>
        public ReadContext Read(string name)
        {
            return Open(name, null, _prefix, _namespaceUri, _qualifiedAttributes);
        }

        /// <summary>
        /// Opens the current child, which must have this name and namespace; the child reads in
        /// that namespace.
        /// </summary>
        public ReadContext Read(XmlQualifiedName qualifiedName)
        {
            XmlNamespace ns = qualifiedName.Namespace;
            return Open(qualifiedName.LocalName, ns.NamespaceUri, ns.Prefix, ns.NamespaceUri, ns.QualifiedAttributes);
        }

        /// <summary>
        /// Opens a markup-compatibility element; the child keeps this context's namespace, since
        /// the content of its branches belongs to it.
        /// </summary>
        public ReadContext ReadFromAlternateContent(XmlQualifiedName qualifiedName)
        {
            return Open(qualifiedName.LocalName, qualifiedName.Namespace.NamespaceUri, _prefix, _namespaceUri, _qualifiedAttributes);
        }

        /// <summary>
        /// Opens the named element of this namespace; the child reads its attributes and
        /// children in the given namespace.
        /// </summary>
        public ReadContext ReadAndSwitch(string name, string namespaceUri, bool qualifiedAttributes)
        {
            return Open(name, null, null, namespaceUri, qualifiedAttributes);
        }

        public ReadContext ReadAndSwitch(string name, XmlNamespace xmlNamespace, bool qualifiedAttributes)
        {
            return Open(name, null, xmlNamespace.Prefix, xmlNamespace.NamespaceUri, qualifiedAttributes);
        }

        /// <summary>
        /// The same element scope read in another namespace. It opens no element, so it is not
        /// disposed.
        /// </summary>
        public ReadContext SwitchNamespace(string namespaceUri, bool qualifiedAttributes)
        {
            return new ReadContext(this, _scope, null, namespaceUri, qualifiedAttributes);
        }

        private ReadContext Open(string name, string elementNamespaceUri, string prefix, string namespaceUri, bool qualifiedAttributes)
        {
            string current = ReaderLocalName;
            if (current != name || (elementNamespaceUri != null && _reader.NamespaceURI != elementNamespaceUri))
            {
                throw new XmlException(string.Format(CultureInfo.InvariantCulture,
                                                     "Expected element '{0}' but found '{1}'.", name, current ?? "end of element"));
            }
            return new ReadContext(this, new Scope(_reader.Depth, false), prefix, namespaceUri, qualifiedAttributes);
        }

        #endregion

        #region Skipping elements

        /// <summary>
        /// Skips the named element if it is the current child.
        /// </summary>
        public void Eat(string name)
        {
            EatIf(name);
        }

        public void EatIf(string name)
        {
            if (ReaderLocalName == name)
            {
                _reader.Skip();
            }
        }

        /// <summary>
        /// Skips an element whose content is not read yet.
        /// </summary>
        public void EatForNow(string name)
        {
            EatIf(name);
        }

        /// <summary>
        /// Skips every current child with one of these names; their content is not kept.
        /// </summary>
        public void WarnIf(params string[] names)
        {
            string current = ReaderLocalName;
            while (current != null && Array.IndexOf(names, current) >= 0)
            {
                Debug.WriteLine("WARNING: element " + current + " is skipped");
                _reader.Skip();
                current = ReaderLocalName;
            }
        }

        #endregion

        #region Reading elements

        /// <summary>
        /// Reads the current child with a new T, which opens the element itself; the reader is
        /// moved onto that child first.
        /// </summary>
        public T ReadElement<T>() where T : IOfficeXmlSerializable, new()
        {
            return ReadElement(() => new T());
        }

        public T ReadElement<T>(Func<T> create) where T : IOfficeXmlSerializable
        {
            MoveToChild();
            T result = create();
            result.ReadXml(this);
            return result;
        }

        public T ReadOptionalElement<T>(string name) where T : IOfficeXmlSerializable, new()
        {
            if (ReaderLocalName != name)
            {
                return default(T);
            }
            return ReadElement<T>();
        }

        public T ReadOptionalElement<T>(string name, Func<T> create) where T : IOfficeXmlSerializable
        {
            if (ReaderLocalName != name)
            {
                return default(T);
            }
            return ReadElement(create);
        }

        public T ReadElementAs<T>(string name) where T : IOfficeXmlSerializableAs, new()
        {
            MoveToChild();
            T result = new T();
            result.ReadXmlAs(name, this);
            return result;
        }

        public T ReadOptionalElementAs<T>(string name) where T : IOfficeXmlSerializableAs, new()
        {
            if (ReaderLocalName != name)
            {
                return default(T);
            }
            return ReadElementAs<T>(name);
        }

        /// <summary>
        /// Reads consecutive elements of one name; the list is empty when there are none.
        /// </summary>
        public List<T> ReadOptionalWhile<T>(string name) where T : IOfficeXmlSerializable, new()
        {
            List<T> result = new List<T>();
            while (ReaderLocalName == name)
            {
                result.Add(ReadElement<T>());
            }
            return result;
        }

        /// <summary>
        /// Reads the items of a list element such as &lt;names&gt;&lt;name/&gt;&lt;/names&gt;; the
        /// list is empty when the element is absent.
        /// </summary>
        public List<T> ReadElements<T>(string listName, string itemName) where T : IOfficeXmlSerializable, new()
        {
            if (ReaderLocalName != listName)
            {
                return new List<T>();
            }
            using (ReadContext list = Read(listName))
            {
                return list.ReadOptionalWhile<T>(itemName);
            }
        }

        public List<T> ReadOptionalListElement<T>(string listName, string itemName) where T : IOfficeXmlSerializable, new()
        {
            return ReadElements<T>(listName, itemName);
        }

        /// <summary>
        /// Like ReadElements, but null when the list element is absent.
        /// </summary>
        public ObservableCollection<T> ReadOptionalCollection<T>(string listName, string itemName) where T : IOfficeXmlSerializable, new()
        {
            if (ReaderLocalName != listName)
            {
                return null;
            }
            return new ObservableCollection<T>(ReadElements<T>(listName, itemName));
        }

        /// <summary>
        /// Text content of the named child element, which is then passed.
        /// </summary>
        public string ReadElementString(string name)
        {
            return ReadElementString(name, null);
        }

        public string ReadElementString(string name, string namespaceUri)
        {
            string current = ReaderLocalName;
            if (current != name || (namespaceUri != null && _reader.NamespaceURI != namespaceUri))
            {
                throw new XmlException(string.Format(CultureInfo.InvariantCulture,
                                                     "Expected element '{0}' but found '{1}'.", name, current ?? "end of element"));
            }
            return _reader.ReadElementContentAsString();
        }

        /// <summary>
        /// Text content of the named child element, or null when it is absent.
        /// </summary>
        public string ReadOptionalElementString(string name)
        {
            if (ReaderLocalName != name)
            {
                return null;
            }
            return ReadElementString(name);
        }

        /// <summary>
        /// The text content of this element up to its next child element or its end.
        /// </summary>
        public string ReadString()
        {
            EnterContent();
            if (_scope.Empty)
            {
                return string.Empty;
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            while (true)
            {
                switch (_reader.NodeType)
                {
                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        sb.Append(_reader.Value);
                        break;
                    case XmlNodeType.Comment:
                    case XmlNodeType.ProcessingInstruction:
                        break;
                    default:
                        return sb.ToString();
                }
                _reader.Read();
            }
        }

        #endregion

        #region Reading value elements

        /// <summary>
        /// Reads one attribute of the named child element, or returns null when the element is
        /// absent. The element is passed either way.
        /// </summary>
        private string ReadOptionalElementAttribute(string elementName, string attributeName, out bool present)
        {
            present = ReaderLocalName == elementName;
            if (!present)
            {
                return null;
            }
            using (ReadContext element = Read(elementName))
            {
                return element.GetOptionalString(attributeName);
            }
        }

        private string ReadElementAttribute(string elementName, string attributeName)
        {
            using (ReadContext element = Read(elementName))
            {
                return element.GetString(attributeName);
            }
        }

        /// <summary>
        /// Null when the element is absent; a present element without "val" means true.
        /// </summary>
        public bool? ReadOptionalElementBooleanAttribute(string elementName)
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, "val", out present);
            if (!present)
            {
                return null;
            }
            return s == null || ParseBoolean(s);
        }

        public bool? ReadOptionalElementNullableBooleanAttribute(string elementName)
        {
            return ReadOptionalElementBooleanAttribute(elementName);
        }

        public bool ReadOptionalElementBooleanAttribute(string elementName, bool defaultValue)
        {
            return ReadOptionalElementBooleanAttribute(elementName, "val", defaultValue, true);
        }

        public bool ReadOptionalElementBooleanAttribute(string elementName, bool defaultValue, bool attributeDefaultValue)
        {
            return ReadOptionalElementBooleanAttribute(elementName, "val", defaultValue, attributeDefaultValue);
        }

        /// <summary>
        /// defaultValue stands for a missing element, attributeDefaultValue for an element without
        /// the attribute.
        /// </summary>
        public bool ReadOptionalElementBooleanAttribute(string elementName, string attributeName, bool defaultValue,
                                                        bool attributeDefaultValue)
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, attributeName, out present);
            if (!present)
            {
                return defaultValue;
            }
            return s == null ? attributeDefaultValue : ParseBoolean(s);
        }

        public int? ReadOptionalElementIntegerAttribute(string elementName)
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, "val", out present);
            return s == null ? (int?)null : XmlConvert.ToInt32(s);
        }

        public int ReadOptionalElementIntegerAttribute(string elementName, int defaultValue)
        {
            return ReadOptionalElementIntegerAttribute(elementName, "val", defaultValue);
        }

        public int ReadOptionalElementIntegerAttribute(string elementName, string attributeName, int defaultValue)
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, attributeName, out present);
            return s == null ? defaultValue : XmlConvert.ToInt32(s);
        }

        public uint? ReadOptionalElementUIntegerAttribute(string elementName)
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, "val", out present);
            return s == null ? (uint?)null : XmlConvert.ToUInt32(s);
        }

        public uint ReadOptionalElementUIntegerAttribute(string elementName, string attributeName, uint defaultValue)
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, attributeName, out present);
            return s == null ? defaultValue : XmlConvert.ToUInt32(s);
        }

        public double? ReadOptionalElementDoubleAttribute(string elementName)
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, "val", out present);
            return s == null ? (double?)null : ParseDouble(s);
        }

        public double ReadOptionalElementDoubleAttribute(string elementName, double defaultValue)
        {
            return ReadOptionalElementDoubleAttribute(elementName, "val", defaultValue);
        }

        public double ReadOptionalElementDoubleAttribute(string elementName, string attributeName, double defaultValue)
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, attributeName, out present);
            return s == null ? defaultValue : ParseDouble(s);
        }

        public double? ReadOptionalElementDoubleAttribute(string elementName, string attributeName)
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, attributeName, out present);
            return s == null ? (double?)null : ParseDouble(s);
        }

        public string ReadOptionalElementStringAttribute(string elementName, string attributeName)
        {
            bool present;
            return ReadOptionalElementAttribute(elementName, attributeName, out present);
        }

        public T? ReadOptionalElementEnumAttribute<T>(string elementName) where T : struct
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, "val", out present);
            return s == null ? (T?)null : ParseEnum<T>(s);
        }

        public T? ReadOptionalElementEnumAttribute<T>(string elementName, string attributeName) where T : struct
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, attributeName, out present);
            return s == null ? (T?)null : ParseEnum<T>(s);
        }

        public T ReadOptionalElementEnumAttribute<T>(string elementName, T defaultValue) where T : struct
        {
            return ReadOptionalElementEnumAttribute(elementName, "val", defaultValue, defaultValue);
        }

        /// <summary>
        /// defaultValue stands for a missing element, attributeDefaultValue for an element without
        /// the attribute.
        /// </summary>
        public T ReadOptionalElementEnumAttribute<T>(string elementName, string attributeName, T defaultValue,
                                                     T attributeDefaultValue) where T : struct
        {
            bool present;
            string s = ReadOptionalElementAttribute(elementName, attributeName, out present);
            if (!present)
            {
                return defaultValue;
            }
            return s == null ? attributeDefaultValue : ParseEnum<T>(s);
        }

        public T ReadElementEnumAttribute<T>(string elementName)
        {
            return ReadElementEnumAttribute<T>(elementName, "val");
        }

        public T ReadElementEnumAttribute<T>(string elementName, string attributeName)
        {
            return ParseEnum<T>(ReadElementAttribute(elementName, attributeName));
        }

        public int ReadElementIntegerAttribute(string elementName)
        {
            return ReadElementIntegerAttribute(elementName, "val");
        }

        public int ReadElementIntegerAttribute(string elementName, string attributeName)
        {
            return XmlConvert.ToInt32(ReadElementAttribute(elementName, attributeName));
        }

        public uint ReadElementUIntegerAttribute(string elementName)
        {
            return ReadElementUIntegerAttribute(elementName, "val");
        }

        public uint ReadElementUIntegerAttribute(string elementName, string attributeName)
        {
            return XmlConvert.ToUInt32(ReadElementAttribute(elementName, attributeName));
        }

        /// <summary>
        /// The cast keeps the bits, so 4294967295 reads as -1.
        /// </summary>
        public int ReadElementUIntegerAttributeAsInteger(string elementName, string attributeName)
        {
            return (int)ReadElementUIntegerAttribute(elementName, attributeName);
        }

        public double ReadElementDoubleAttribute(string elementName, string attributeName)
        {
            return ParseDouble(ReadElementAttribute(elementName, attributeName));
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Attributes of the element the reader stands on: this element's start before its content
        /// is entered, the current child after it (so a parent reads its child's attributes).
        /// </summary>
        private string GetAttribute(string localName, string namespaceUri)
        {
            if (namespaceUri == null)
            {
                return _reader.GetAttribute(localName);
            }
            return _reader.GetAttribute(localName, namespaceUri);
        }

        /// <summary>
        /// A plain name is looked up unqualified, or in this context's namespace when attributes
        /// are qualified here.
        /// </summary>
        private string GetAttribute(string name)
        {
            return GetAttribute(name, _qualifiedAttributes ? _namespaceUri : null);
        }

        private string GetAttribute(XmlQualifiedName qualifiedName)
        {
            return GetAttribute(qualifiedName.LocalName, qualifiedName.Namespace.NamespaceUri ?? string.Empty);
        }

        private static string Required(string value, string name)
        {
            if (value == null)
            {
                throw new XmlException("Missing attribute '" + name + "'.");
            }
            return value;
        }

        public string GetOptionalString(string name)
        {
            return GetAttribute(name);
        }

        public string GetOptionalString(XmlQualifiedName qualifiedName)
        {
            return GetAttribute(qualifiedName);
        }

        public string GetOptionalString(string name, string defaultValue)
        {
            return GetAttribute(name) ?? defaultValue;
        }

        public string GetString(string name)
        {
            return Required(GetAttribute(name), name);
        }

        public string GetString(XmlQualifiedName qualifiedName)
        {
            return Required(GetAttribute(qualifiedName), qualifiedName.LocalName);
        }

        public bool GetBoolean(string name)
        {
            return ParseBoolean(GetString(name));
        }

        public bool? GetOptionalBoolean(string name)
        {
            string s = GetAttribute(name);
            return s == null ? (bool?)null : ParseBoolean(s);
        }

        public bool? GetOptionalBoolean(XmlQualifiedName qualifiedName)
        {
            string s = GetAttribute(qualifiedName);
            return s == null ? (bool?)null : ParseBoolean(s);
        }

        public bool GetOptionalBoolean(string name, bool defVal)
        {
            return GetOptionalBoolean(name) ?? defVal;
        }

        public bool GetOptionalBoolean(XmlQualifiedName qualifiedName, bool defaultValue)
        {
            return GetOptionalBoolean(qualifiedName) ?? defaultValue;
        }

        public int GetInteger(string name)
        {
            return XmlConvert.ToInt32(GetString(name));
        }

        public int? GetOptionalInteger(string name)
        {
            string s = GetAttribute(name);
            return s == null ? (int?)null : XmlConvert.ToInt32(s);
        }

        public int? GetOptionalInteger(XmlQualifiedName qualifiedName)
        {
            string s = GetAttribute(qualifiedName);
            return s == null ? (int?)null : XmlConvert.ToInt32(s);
        }

        public int GetOptionalInteger(string name, int defVal)
        {
            return GetOptionalInteger(name) ?? defVal;
        }

        public int GetOptionalInteger(XmlQualifiedName qualifiedName, int defaultValue)
        {
            return GetOptionalInteger(qualifiedName) ?? defaultValue;
        }

        public long GetInteger64(string name)
        {
            return XmlConvert.ToInt64(GetString(name));
        }

        public long? GetOptionalInteger64(string name)
        {
            string s = GetAttribute(name);
            return s == null ? (long?)null : XmlConvert.ToInt64(s);
        }

        public long GetOptionalInteger64(string name, long defaultValue)
        {
            return GetOptionalInteger64(name) ?? defaultValue;
        }

        public uint? GetOptionalUInteger(string name)
        {
            string s = GetAttribute(name);
            return s == null ? (uint?)null : XmlConvert.ToUInt32(s);
        }

        public uint GetOptionalUInteger(string name, uint defaultValue)
        {
            return GetOptionalUInteger(name) ?? defaultValue;
        }

        /// <summary>
        /// Reads an unsigned attribute into an int; the cast keeps the bits, as in
        /// WriteContext.SetUIntegerAsInteger.
        /// </summary>
        public int GetUIntegerAsInteger(string name)
        {
            return (int)XmlConvert.ToUInt32(GetString(name));
        }

        public int? GetOptionalUIntegerAsInteger(string name)
        {
            uint? value = GetOptionalUInteger(name);
            return value == null ? (int?)null : (int)value.Value;
        }

        public int GetOptionalUIntegerAsInteger(string name, int defaultValue)
        {
            return GetOptionalUIntegerAsInteger(name) ?? defaultValue;
        }

        public double GetDouble(string name)
        {
            return ParseDouble(GetString(name));
        }

        public double? GetOptionalDouble(string name)
        {
            string s = GetAttribute(name);
            return s == null ? (double?)null : ParseDouble(s);
        }

        public double? GetOptionalDouble(XmlQualifiedName qualifiedName)
        {
            string s = GetAttribute(qualifiedName);
            return s == null ? (double?)null : ParseDouble(s);
        }

        public double GetOptionalDouble(string name, double defaultValue)
        {
            return GetOptionalDouble(name) ?? defaultValue;
        }

        public float GetFloat(string name)
        {
            return XmlConvert.ToSingle(GetString(name));
        }

        public Guid? GetOptionalGuid(string name)
        {
            string s = GetAttribute(name);
            return s == null ? (Guid?)null : new Guid(s);
        }

        public T GetEnum<T>(string name)
        {
            return ParseEnum<T>(GetString(name));
        }

        public T GetEnum<T>(XmlQualifiedName qualifiedName)
        {
            return ParseEnum<T>(GetString(qualifiedName));
        }

        public T? GetOptionalEnum<T>(string name) where T : struct
        {
            string s = GetAttribute(name);
            return s == null ? (T?)null : ParseEnum<T>(s);
        }

        public T? GetOptionalEnum<T>(XmlQualifiedName qualifiedName) where T : struct
        {
            string s = GetAttribute(qualifiedName);
            return s == null ? (T?)null : ParseEnum<T>(s);
        }

        public T GetOptionalEnum<T>(string name, T defVal) where T : struct
        {
            return GetOptionalEnum<T>(name) ?? defVal;
        }

        public T GetOptionalEnum<T>(XmlQualifiedName qualifiedName, T defaultValue) where T : struct
        {
            return GetOptionalEnum<T>(qualifiedName) ?? defaultValue;
        }

        /// <summary>
        /// XML booleans ("true", "false", "1", "0") and the VML forms "t" and "f".
        /// </summary>
        private static bool ParseBoolean(string s)
        {
            switch (s.Trim())
            {
                case "t":
                    return true;
                case "f":
                    return false;
                default:
                    return XmlConvert.ToBoolean(s);
            }
        }

        /// <summary>
        /// "INF" and "-INF" as written by WriteContext; other values in invariant culture.
        /// </summary>
        private static double ParseDouble(string s)
        {
            return XmlConvert.ToDouble(s);
        }

        private static readonly Dictionary<Type, Dictionary<string, object>> _enumMap = new Dictionary<Type, Dictionary<string, object>>();

        /// <summary>
        /// Maps the XmlEnum name of each member, or its field name when it has none, back to the
        /// member, as WriteContext writes them. An unknown name throws XmlException.
        /// </summary>
        private static T ParseEnum<T>(string s)
        {
            Dictionary<string, object> map;
            lock (_enumMap)
            {
                if (!_enumMap.TryGetValue(typeof(T), out map))
                {
                    map = new Dictionary<string, object>();
                    foreach (FieldInfo info in typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public))
                    {
                        string name = info.Name;
                        foreach (XmlEnumAttribute attr in info.GetCustomAttributes(typeof(XmlEnumAttribute), false))
                        {
                            name = attr.Name;
                        }
                        map[name] = info.GetValue(null);
                    }
                    _enumMap[typeof(T)] = map;
                }
            }
            object value;
            if (!map.TryGetValue(s, out value))
            {
                throw new XmlException("Value '" + s + "' is not a " + typeof(T).Name + ".");
            }
            return (T)value;
        }

        #endregion

        #region Related parts

        private PackagePart GetRelatedPart(string relationshipId, out PackageRelationship relationship)
        {
            relationship = _part.GetRelationship(relationshipId);
            return _part.Package.GetPart(PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri));
        }

        /// <summary>
        /// Opens the part this part relates to by the id as a document context in the given
        /// namespace; disposing it closes the part.
        /// </summary>
        public RelatedReadContext OpenRelatedContext(string relationshipId, string namespaceUri)
        {
            return OpenRelatedContext(_part.GetRelationship(relationshipId), namespaceUri);
        }

        public RelatedReadContext OpenRelatedContext(PackageRelationship relationship, string namespaceUri)
        {
            PackagePart part = _part.Package.GetPart(PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri));
            return new RelatedReadContext(this, part, part.GetStream(), relationship, namespaceUri);
        }

        /// <summary>
        /// The stream of the part this part relates to by the id; the caller closes it.
        /// </summary>
        public Stream OpenRelatedStream(string relationshipId)
        {
            PackageRelationship relationship;
            return GetRelatedPart(relationshipId, out relationship).GetStream();
        }

        /// <summary>
        /// The whole related part, kept as bytes so WriteContext.WriteInlinePart can store it again.
        /// </summary>
        public CachedPart GetInlinePart(string relationshipId)
        {
            PackageRelationship relationship;
            PackagePart part = GetRelatedPart(relationshipId, out relationship);
            using (Stream stream = part.GetStream())
            {
                MemoryStream data = new MemoryStream();
                stream.CopyTo(data);
                return new CachedPart
                       {
                           Data = data.ToArray(),
                           Uri = part.Uri,
                           RelationshipType = relationship.RelationshipType,
                           ContentType = part.ContentType
                       };
            }
        }

        #endregion

        #region Data

        public object GetData(object key)
        {
            object value;
            if (_values.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Data is keyed by type and shared by every context of the read.
        /// </summary>
        public T GetData<T>()
        {
            object value = GetData(typeof(T));
            return value == null ? default(T) : (T)value;
        }

        public void AddData<T>(T value)
        {
            _values[typeof(T)] = value;
        }

        /// <summary>
        /// Shares the other context's data, as WriteContext.CopyDataFrom does.
        /// </summary>
        public void CopyDataFrom(ReadContext context)
        {
            _values = context._values;
        }

        #endregion
    }
}
