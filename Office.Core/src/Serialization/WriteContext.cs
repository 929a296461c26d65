/*
 * Writes an object model as XML parts of an OPC package through nested contexts that all share one
 * XmlWriter. A caller opens an element with Write or WriteAndSwitch, sets its attributes with the
 * Set* helpers, writes text or nested IOfficeXmlSerializable elements, and then disposes the child
 * so that the end element is written. Because the writer is shared, attributes must be set before
 * any child element or text of the same element, and children must be disposed before the parent
 * writes again. Most Optional helpers write nothing when the value is null or equals a given
 * default. CreateRelatedContext, CreatePart, CreateRelatedStream and WriteInlinePart add parts
 * linked from the current part by relationships, and enum values become text through a cached map
 * of XmlEnum names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Versioning;

namespace Office.Core.Serialization
{
    /// <summary>
    /// Writes one element scope of an XML part. Each context made by the element-opening
    /// constructor closes its element on Dispose, so it must be disposed exactly once, in nesting
    /// order. Child contexts share the XmlWriter, the part and the data dictionary.
    /// </summary>
    public class WriteContext : IDisposable
    {
        /// <summary>
        /// The part this context writes into; relationships created here have it as their source,
        /// and new parts are created in its Package.
        /// </summary>
        private readonly PackagePart _part;
        /// <summary>
        /// Shared by a parent and every child made through Write, WriteAndSwitch or Switch, so
        /// output from all of them interleaves strictly in call order.
        /// </summary>
        private readonly XmlWriter _writer;
        /// <summary>
        /// Can be reassigned after construction, as WriteAndSwitch and Switch do, so it can differ
        /// from the namespace of the element this context actually wrote.
        /// </summary>
        internal string _namespaceUri;
        /// <summary>
        /// Used together with _namespaceUri: child elements from Write(string) and qualified
        /// attributes take both.
        /// </summary>
        private string _prefix;
        /// <summary>
        /// False unless set by the flag constructor, copied from a parent, or taken from
        /// XmlNamespace.QualifiedAttributes; it decides whether SetAttribute prefixes plain names.
        /// </summary>
        private bool _qualifiedAttributes;
        /// <summary>
        /// Stays null until SetData runs or a reference is taken from another context; children
        /// receive the same reference, not a copy.
        /// </summary>
        private Dictionary<object, object> _values;

        /// <summary>
        /// Opens no element, so disposing a context built this way still writes an end element and
        /// closes whatever element the writer has open.
        /// </summary>
        internal WriteContext(string prefix, string namespaceUri, XmlWriter writer, PackagePart part)
        {
            _writer = writer;
            _part = part;
            _prefix = prefix;
            _namespaceUri = namespaceUri;
        }

        /// <summary>
        /// Takes the prefix and namespace from the XmlNamespace and, through the internal
        /// constructor, writes nothing when constructed.
        /// </summary>
        public WriteContext(XmlNamespace n, XmlWriter writer, PackagePart part) : this(n.Prefix, n.NamespaceUri, writer, part)
        {
        }

        /// <summary>
        /// Writes the start element right away, and Dispose writes the matching end element.
        /// </summary>
        public WriteContext(string name, string prefix, string namespaceUri, XmlWriter writer, PackagePart part)
        {
            // Only the name is checked; a null writer throws a NullReferenceException when
            // WriteStartElement is called below.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            _writer = writer;
            _part = part;
            _prefix = prefix;
            _namespaceUri = namespaceUri;
            // The fields are set before this call. After it the writer still accepts attributes
            // for the element until text or a child is written, so Set* calls must come first.
            writer.WriteStartElement(prefix, name, namespaceUri);
        }

        /// <summary>
        /// When the flag is set, plain attribute names are written with this context's prefix and
        /// namespace instead of unqualified.
        /// </summary>
        public WriteContext(XmlNamespace xmlNamespace, XmlWriter writer, PackagePart part, bool b) : this(xmlNamespace, writer, part)
        {
            // Applied after the delegated constructor has run, so it only affects attributes
            // written afterwards through SetAttribute.
            _qualifiedAttributes = b;
        }

        /// <summary>
        /// Read-only view of the qualified-attribute flag; the Write methods copy the private field
        /// directly instead.
        /// </summary>
        public bool ForceNamespace
        {
            get { return _qualifiedAttributes; }
        }

        public PackagePart Part
        {
            get { return _part; }
        }

        /// <summary>
        /// Escapes characters that Uri would reject or that the package cannot store before the
        /// target is turned into a relationship.
        /// </summary>
        public PackageRelationship CreateExternalRelationship(string target, string relationshipType)
        {
            // The target may be relative or absolute. With TargetMode.External no part is created,
            // and the package only records the link from this context's part.
            return Part.CreateRelationship(new Uri(cleanupUri(target), UriKind.RelativeOrAbsolute),
                                           TargetMode.External, relationshipType);
        }

        /// <summary>
        /// Only the listed characters are percent-encoded. "%" itself is left alone, so an already
        /// escaped target is not escaped a second time.
        /// </summary>
        private static string cleanupUri(string s)
        {
            // For example, the target "a b{1}" becomes "a%20b%7b1%7d", while "a%20b" is left
            // unchanged.
            String result = s.Replace("\"", "%22").
                Replace(" ", "%20").
                Replace("{", "%7b").
                Replace("}", "%7d").
                Replace("\r", "%0d").
                Replace("\n", "%0a").
                Replace("[", "%5b").
                Replace("]", "%5d").
                Replace("^", "%5e").
                Replace("<", "%3c").
                Replace(">", "%3e");
            return result;
        }

        public XmlWriter Writer
        {
            get { return _writer; }
        }

        public string Prefix
        {
            get { return _prefix; }
        }

        public string NamespaceUri
        {
            get { return _namespaceUri; }
        }

        #region IDisposable Members

        /// <summary>
        /// Writes the end element of whatever element is open on the shared writer, not necessarily
        /// the one this context opened.
        /// </summary>
        public virtual void Dispose()
        {
            // Only the end element is written. The writer is neither flushed nor closed here, so
            // the shared writer stays usable for the parent scope.
            _writer.WriteEndElement();
        }

        #endregion

        public RelatedWriteContext CreateRelatedContext(XmlNamespace ns, Uri uri, string relationshipType,
                                                        string contentType)
        {
            // Goes through the UTF-8 overload, which also carries over this context's
            // qualified-attribute flag.
            return CreateRelatedContext(ns.Prefix, ns.NamespaceUri, uri, relationshipType, contentType);
        }

        /// <summary>
        /// The new part gets its own writer and stream, which the returned context owns. Only the
        /// data dictionary is shared with this context; the qualified-attribute flag is not copied
        /// here.
        /// </summary>
        public RelatedWriteContext CreateRelatedContext(string prefix, string namespaceUri, Uri uri,
                                                        string relationshipType,
                                                        string contentType, Encoding encoding)
        {
            PackageRelationship rel;
            PackagePart newPart;

            // Adds the relationship from this part and the new part in one step. rel is kept for
            // the returned context, and newPart supplies its stream.
            CreatePart(uri, relationshipType, contentType, out rel, out newPart);

            // The stream is handed to the returned context instead of being disposed here, so it
            // stays open while the new part's XML is written.
            Stream stream = newPart.GetStream();

            // The encoding the caller passes decides how the part's characters are turned into
            // bytes on the stream.
            XmlTextWriter writer = new XmlTextWriter(stream, encoding);

            // Built with the internal constructor, so no root element is open yet; the caller
            // writes the root through the returned context.
            RelatedWriteContext result =
                new RelatedWriteContext(prefix, namespaceUri, writer, newPart, stream, rel);

            // Shares the same dictionary instance rather than a copy, so SetData on either context
            // is seen by both.
            result.CopyDataFrom(this);

            return result;
        }

        /// <summary>
        /// The relationship is created first because the part URI is resolved from its source and
        /// target, so a relative uri is read against this part's location.
        /// </summary>
        public void CreatePart(Uri uri, string relationshipType, string contentType, out PackageRelationship relationship,
            out PackagePart newPart)
        {
            relationship =
                _part.CreateRelationship(uri, TargetMode.Internal, relationshipType);

            // For a source of /word/document.xml and a target of media/image1.png, the resolved
            // part URI is /word/media/image1.png.
            Uri partUri = PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri);

            // Parts made here use maximum compression, unlike CreateRelatedStream. The package
            // throws if a part already exists at partUri.
            newPart =
                _part.Package.CreatePart(partUri, contentType, CompressionOption.Maximum);
        }

        public RelatedWriteContext CreateRelatedContext(string prefix, string namespaceUri, Uri uri,
                                                        string relationshipType,
                                                        string contentType)
        {
            // This overload also carries over the qualified-attribute flag, which the encoding
            // overload leaves false.
            RelatedWriteContext result = CreateRelatedContext(prefix, namespaceUri, uri, relationshipType, contentType, Encoding.UTF8);
            result._qualifiedAttributes = _qualifiedAttributes;
            return result;
        }

        /// <summary>
        /// Returns null when no dictionary exists, when the key is missing, or when the stored
        /// value is null, so a caller cannot tell these cases apart.
        /// </summary>
        public object GetData(object key)
        {
            if (_values == null)
            {
                return null;
            }

            // Checked first because the indexer would throw KeyNotFoundException for a missing
            // key.
            if (_values.ContainsKey(key))
            {
                return _values[key];
            }
            return null;
        }

        /// <summary>
        /// Replaces any existing value for the key. The dictionary is created lazily; once Write or
        /// CopyDataFrom has shared it, later creation here is not seen by the others.
        /// </summary>
        public void SetData(object key, object value)
        {
            if (_values == null)
            {
                _values = new Dictionary<object, object>();
            }

            // Removing and then adding replaces the value; Add alone would throw ArgumentException
            // on a duplicate key. A null key throws ArgumentNullException from the dictionary.
            if (_values.ContainsKey(key))
            {
                _values.Remove(key);
            }
            _values.Add(key, value);
        }

        /// <summary>
        /// Every unqualified attribute helper ends up here, so this flag decides for all of them
        /// whether the name carries this context's prefix.
        /// </summary>
        private void SetAttribute(string attributeName, string value)
        {
            if (_qualifiedAttributes)
            {
                // For example, with prefix w and the flag set, the attribute val is written as
                // w:val in this context's namespace.
                _writer.WriteStartAttribute(_prefix, attributeName, NamespaceUri);
            }
            else
            {
                _writer.WriteStartAttribute(attributeName);
            }

            // WriteString escapes markup characters such as < and & in the value, so callers pass
            // raw text.
            _writer.WriteString(value);
            _writer.WriteEndAttribute();
        }

        
        /// <summary>
        /// Writes an xmlns attribute, so it has to come before any child content of the current
        /// element.
        /// </summary>
        public void DeclareNamespace(string prefix, string namespaceUri)
        {
            // Passing the prefix as the local name in the xmlns namespace produces
            // xmlns:prefix="namespaceUri"; for example, the prefix r gives an xmlns:r attribute.
            Writer.WriteStartAttribute(null, prefix, "http://www.w3.org/2000/xmlns/");
            Writer.WriteString(namespaceUri);
            Writer.WriteEndAttribute();
        }

        /// <summary>
        /// Static, so one name cache serves every context in the process, which is why
        /// EnumConverter takes a lock.
        /// </summary>
        private static readonly EnumConverter _enumConverter = new EnumConverter();

        public void SetEnum<T>(XmlQualifiedName qualifiedName, T value)
        {
            // The name's Namespace is passed where an XmlNamespace is expected, so the attribute
            // is always namespace-qualified, whatever the flag says.
            SetEnumWithNamespace(qualifiedName.LocalName, qualifiedName.Namespace, value);
        }

        public void SetEnum<T>(string name, T value)
        {
            // Goes through SetAttribute, so unlike the qualified overload the flag decides whether
            // the name is prefixed.
            SetAttribute(name, _enumConverter.GetValue(value));
        }

        /// <summary>
        /// Uses the namespace of the attribute's own name and ignores the qualified-attribute flag.
        /// </summary>
        private void SetEnumWithNamespace<T>(string name, XmlNamespace xmlNamespace, T value)
        {
            _writer.WriteStartAttribute(xmlNamespace.Prefix, name, xmlNamespace.NamespaceUri);
            // The mapped text is written with WriteValue, where the other attribute helpers use
            // WriteString.
            _writer.WriteValue(_enumConverter.GetValue(value));
            _writer.WriteEndAttribute();
        }

        public void SetString(XmlQualifiedName qualifiedName, string value)
        {
            SetStringWithNamespace(qualifiedName.LocalName, qualifiedName.Namespace, value);
        }

        public void SetString(string attributeName, string value)
        {
            // A null value still produces the attribute, with empty text, because nothing is
            // written between the start and the end of the attribute.
            SetAttribute(attributeName, value);
        }
        public WriteContext Write(XmlQualifiedName qualifiedName)
        {
            // Goes to the private XmlNamespace overload, so the child takes its
            // qualified-attribute flag from the name's namespace.
            return Write(qualifiedName.LocalName, qualifiedName.Namespace);
        }

        /// <summary>
        /// The child keeps this context's prefix and namespace. Dispose it before writing more
        /// content on this context.
        /// </summary>
        public WriteContext Write(string name)
        {
            // The constructor writes the start tag at once. The flag and the data reference are
            // copied afterwards, which is early enough because they only affect later calls.
            WriteContext result = new WriteContext(name, _prefix, NamespaceUri, _writer, _part);
            result._qualifiedAttributes = _qualifiedAttributes;
            result._values = _values;
            return result;
        }

        /// <summary>
        /// Used by the internal WriteElementString for an element in an explicit namespace. The
        /// child inherits this context's flag rather than one taken from that namespace.
        /// </summary>
        private WriteContext Write(string name, string prefix, string namespaceUri)
        {
            WriteContext result = new WriteContext(name, prefix, namespaceUri, _writer, _part);
            result._qualifiedAttributes = _qualifiedAttributes;
            result._values = _values;
            return result;
        }

        /// <summary>
        /// Unlike the other Write overloads, the child takes its qualified-attribute flag from the
        /// namespace rather than from this context.
        /// </summary>
        private WriteContext Write(string name, XmlNamespace u)
        {
            WriteContext result = new WriteContext(name, u.Prefix, u.NamespaceUri, _writer, _part);
            result._qualifiedAttributes = u.QualifiedAttributes;
            result._values = _values;
            return result;
        }

        /// <summary>
        /// The element is written in the current namespace. Only the returned context's children
        /// and qualified attributes use the new one.
        /// </summary>
        private WriteContext WriteAndSwitch(string name, string prefix, string namespaceURI, bool forceNamespaceUri)
        {
            // For example, from a context in w, WriteAndSwitch("x", a) writes <w:x>, and children
            // created from the result with Write(string) are in namespace a.
            WriteContext result = new WriteContext(name, _prefix, NamespaceUri, _writer, _part);
            result._prefix = prefix;
            result._namespaceUri = namespaceURI;
            result._qualifiedAttributes = forceNamespaceUri;
            result._values = _values;
            return result;
        }

        public WriteContext WriteAndSwitch(string name, XmlNamespace n)
        {
            return WriteAndSwitch(name, n.Prefix, n.NamespaceUri, n.QualifiedAttributes);
        }

        /// <summary>
        /// Opens no element, yet Dispose still writes an end element. The caller must not dispose
        /// it unless an element is meant to close.
        /// </summary>
        public WriteContext Switch(XmlNamespace n)
        {
            // The constructor arguments are overwritten on the next lines; since the internal
            // constructor writes nothing, they have no effect on output.
            WriteContext result = new WriteContext(_prefix, NamespaceUri, _writer, _part);
            result._prefix = n.Prefix;
            result._namespaceUri = n.NamespaceUri;
            result._qualifiedAttributes = n.QualifiedAttributes;
            result._values = _values;
            return result;
        }

        public void WriteOptionalString(string elementName, string value)
        {
            if (value == null)
            {
                return;
            }
            // Built directly rather than through Write, so the child gets neither the flag nor the
            // data. It only writes text, so neither is needed.
            using (WriteContext u = new WriteContext(elementName, _prefix, NamespaceUri, _writer, _part))
            {
                // An empty string still produces the element; only null skips it.
                u._writer.WriteString(value);
            }
        }

        public void WriteElementString(string elementName, string value)
        {
            // A null value still produces the element, with no text.
            using (Write(elementName))
            {
                // Written through the parent's writer, which is the same object as the child's, so
                // the text lands inside the child element.
                _writer.WriteString(value);
            }
        }

        /// <summary>
        /// Booleans are written as "1"/"0". Nothing is written when the value equals the default.
        /// </summary>
        public void SetOptionalBoolean(string attributeName, bool value, bool defVal)
        {
            if (value == defVal)
            {
                return;
            }
            // For example, true with a default of false writes "1", and true with a default of
            // true writes nothing.
            SetString(attributeName, value ? "1" : "0");
        }

        public void SetBoolean(string attributeName, bool value)
        {
            SetString(attributeName, value ? "1" : "0");
        }

        public void SetOptionalString(XmlQualifiedName qualifiedName, string value)
        {
            SetOptionalStringWithNamespace(qualifiedName.LocalName, qualifiedName.Namespace, value);
        }

        public void SetOptionalString(string name, string value)
        {
            if (value == null)
            {
                return;
            }
            SetString(name, value);
        }

        public void SetOptionalGuid(string name, Guid? value)
        {
            if (value == null)
            {
                return;
            }
            // Guid.ToString() with no format gives the hyphenated 8-4-4-4-12 hex form without
            // braces.
            SetString(name, value.Value.ToString());
        }

        /// <summary>
        /// Only positive infinity gets the XML "INF" spelling. Other values use invariant culture
        /// so the decimal separator is always ".".
        /// </summary>
        private static string doubleToString(double d)
        {
            // Negative infinity and NaN are not special-cased and fall through to
            // invariant-culture formatting.
            if (Double.IsPositiveInfinity(d))
            {
                return "INF";
            }
            // For example, 1234.5 is written as "1234.5" whatever the thread culture, where a
            // comma-decimal culture would otherwise give "1234,5".
            return d.ToString(CultureInfo.InvariantCulture);
        }
        private static string floatToString(float d)
        {
            // Same rule as doubleToString, applied to single-precision values.
            if (Single.IsPositiveInfinity(d))
            {
                return "INF";
            }
            return d.ToString(CultureInfo.InvariantCulture);
        }

        public void SetOptionalEnum<T>(string name, T value, T defVal) where T : struct
        {
            // Equals on the boxed struct compares the enum values, so a value equal to defVal
            // writes no attribute.
            if (value.Equals(defVal))
            {
                return;
            }
            SetEnum(name, value);
        }

        public void SetOptionalInteger(string attributeName, int? value)
        {
            if (value == null)
            {
                return;
            }
            SetInteger(attributeName, value.Value);
        }

        public void WriteString(string value)
        {
            // The text is written as it is, without xml:space; WritePreservedString is the variant
            // that keeps leading or trailing whitespace.
            writeNonPreservedString(value);
        }

        private void writeNonPreservedString(string value)
        {
            _writer.WriteString(value);
        }

        private void writePreservedStringImp(string value)
        {
            // The reserved xml prefix with a null namespace maps to the built-in XML namespace.
            // The attribute has to come before the text because it belongs to the element that is
            // currently open.
            _writer.WriteStartAttribute("xml", "space", null);
            _writer.WriteString("preserve");
            _writer.WriteEndAttribute();
            writeNonPreservedString(value);
        }

        /// <summary>
        /// xml:space="preserve" is added only when the text starts or ends with whitespace. An
        /// empty string writes nothing at all.
        /// </summary>
        public void WritePreservedString(string value)
        {
            // Checked only in debug builds; in a release build a null value throws
            // NullReferenceException at value.Length.
            Debug.Assert(value != null);
            if (value.Length > 0)
            {
                char firstChar = value[0];
                char lastChar = value[value.Length - 1];
                // For example, " a" and "a " get xml:space="preserve", while "a b" is written
                // plainly because only the ends are tested.
                if (Char.IsWhiteSpace(firstChar) || Char.IsWhiteSpace(lastChar))
                {
                    writePreservedStringImp(value);
                    return;
                }
                WriteString(value);
            }
        }

        public void SetInteger(string attributeName, int value)
        {
            SetString(attributeName, value.ToString());
        }

        public void SetInteger64(string attributeName, Int64 value)
        {
            SetString(attributeName, value.ToString());
        }

        /// <summary>
        /// Private; outside callers reach it through the UInteger and UIntegerAsInteger helpers.
        /// </summary>
        private void SetUInteger(string attributeName, UInt32 value)
        {
            SetString(attributeName, value.ToString());
        }

        public void SetDouble(string attributeName, double value)
        {
            SetString(attributeName, doubleToString(value));
        }

        public void SetFloat(string attributeName, float value)
        {
            SetString(attributeName, floatToString(value));
        }

        public void SetOptionalDouble(string attributeName, double value, double defaultValue)
        {
            // Exact == comparison, so values that differ only by rounding are still written. NaN
            // never equals the default and is always written.
            if (value == defaultValue)
            {
                return;
            }

            SetString(attributeName, doubleToString(value));
        }

        public void SetOptionalInteger(string name, int value, int defVal)
        {
            if (value == defVal)
            {
                return;
            }
            SetInteger(name, value);
        }

        public void WriteOptionalElement(IOfficeXmlSerializable element)
        {
            if (element == null)
            {
                return;
            }
            // Hands this context to the element as its parent scope, so whatever the element
            // writes nests inside the current element.
            element.WriteXml(this);
        }

        public void SetOptionalString(string name, string value, string defaultValue)
        {
            // String != compares contents, so an equal string is skipped. A null value with a
            // non-null default writes the attribute with empty text.
            if (value != defaultValue)
            {
                SetString(name, value);
            }
        }

        public void WriteOptionalElementAs(IOfficeXmlSerializableAs element, string name)
        {
            if (element == null)
            {
                return;
            }
            element.WriteXmlAs(name, this);
        }

        public void WriteElementAs(IOfficeXmlSerializableAs element, string name)
        {
            // No null check, unlike WriteOptionalElementAs; a null element throws
            // NullReferenceException.
            element.WriteXmlAs(name, this);
        }

        public void WriteElementAs<T>(T element, string name) where T : IOfficeXmlSerializableAs
        {
            element.WriteXmlAs(name, this);
        }

        public void WriteOptionalElementAs<T>(T element, string name) where T : class, IOfficeXmlSerializableAs
        {
            // The cast selects the non-generic overload, so the null check there applies.
            WriteOptionalElementAs((IOfficeXmlSerializableAs)element, name);
        }

        public void WarnIf(params string[] name)
        {
        }


        public void SetOptionalEnum<T>(XmlQualifiedName qualifiedName, T? value) where T : struct
        {
            SetOptionalEnumWithNamespace(qualifiedName.LocalName, qualifiedName.Namespace, value);
        }

        public void SetOptionalEnum<T>(string name, T? value) where T : struct
        {
            if (value == null)
            {
                return;
            }
            // Unwraps the nullable and writes through SetAttribute, so the qualified-attribute
            // flag applies.
            SetEnum(name, value.Value);
        }

        public void SetOptionalDouble(string name, double? value)
        {
            if (value == null)
            {
                return;
            }
            SetDouble(name, value.Value);
        }

        public void WriteElement(IOfficeXmlSerializable element)
        {
            element.WriteXml(this);
        }

        /// <summary>
        /// uint is compared against an int default. A negative default never matches, so the
        /// element is then always written.
        /// </summary>
        [CLSCompliant(false)]
        public void WriteOptionalUInteger(string name, uint value, int defaultValue)
        {
            if (value == defaultValue)
            {
                return;
            }
            using (WriteContext element = Write(name))
            {
                // uint.ToString() produces digits only, with no sign and no separators.
                element._writer.WriteString(value.ToString());
            }
        }

        public void WriteOptionalElementBooleanAttribute(string name, bool value, bool defaultValue)
        {
            if (value == defaultValue)
            {
                return;
            }
            using (WriteContext element = Write(name))
            {
                // Produces an element whose val attribute is "1" or "0", written only when the
                // value differs from the default.
                element.SetBoolean("val", value);
            }
        }

        public void WriteElementIntegerAttribute(string elementName, string attributeName, int value)
        {
            using (WriteContext element = Write(elementName))
            {
                element.SetInteger(attributeName, value);
            }
        }

        public void WriteElementStringAttribute(string elementName, string attributeName, string value)
        {
            using (WriteContext element = Write(elementName))
            {
                element.SetString(attributeName, value);
            }
        }

        public void WriteElementDoubleAttribute(string elementName, string attributeName, double value)
        {
            using (WriteContext element = Write(elementName))
            {
                element.SetDouble(attributeName, value);
            }
        }

        public void WriteOptionalElementIntegerAttribute(string elementName, string attributeName, int value,
                                                         int defaultValue)
        {
            if (value == defaultValue)
            {
                return;
            }
            WriteElementIntegerAttribute(elementName, attributeName, value);
        }

        public void WriteOptionalElementIntegerAttribute(string elementName, int value, int defaultValue)
        {
            // Uses the conventional attribute name val.
            WriteOptionalElementIntegerAttribute(elementName, "val", value, defaultValue);
        }

        [CLSCompliant(false)]
        public void WriteElementUIntegerAttribute(string elementName, string attributeName, uint value)
        {
            using (WriteContext element = Write(elementName))
            {
                element.SetUInteger(attributeName, value);
            }
        }

        public void WriteOptionalElementBooleanAttribute(string elementName, bool? value)
        {
            // A null value writes nothing; false and true both produce the element.
            if (value.HasValue)
            {
                using (WriteContext element = Write(elementName))
                {
                    element.SetBoolean("val", value.Value);
                }
            }
        }

        [CLSCompliant(false)]
        public void WriteOptionalElementUIntegerAttribute(string elementName, string attributeName, uint value,
                                                          uint defaultValue)
        {
            if (value == defaultValue)
            {
                return;
            }
            WriteElementUIntegerAttribute(elementName, attributeName, value);
        }

        /// <summary>
        /// default1 suppresses the whole element. default2 only suppresses the attribute, so an
        /// empty element can be left behind.
        /// </summary>
        public void WriteOptionalElementEnumAttribute<T>(string elementName, string attributeName, T value, T default1,
                                                         T default2) where T : struct
        {
            // For example, with default1 A and default2 B, the value A writes nothing, B writes an
            // empty element, and C writes the element with its attribute.
            if (value.Equals(default1))
            {
                return;
            }
            using (WriteContext element = Write(elementName))
            {
                element.SetOptionalEnum(attributeName, value, default2);
            }
        }

        [CLSCompliant(false)]
        public void SetOptionalUInteger(string name, uint value, uint defaultValue)
        {
            if (value == defaultValue)
            {
                return;
            }
            SetUInteger(name, value);
        }

        [CLSCompliant(false)]
        public void SetOptionalUInteger(string name, uint? value)
        {
            if (value == null)
            {
                return;
            }
            SetUInteger(name, value.Value);
        }

        public void WriteElementEnumAttribute<T>(string elementName, T value)
        {
            WriteElementEnumAttribute(elementName, "val", value);
        }

        public void WriteElementEnumAttribute<T>(string elementName, string attributeName, T value)
        {
            using (WriteContext element = Write(elementName))
            {
                element.SetEnum(attributeName, value);
            }
        }

        public void WriteOptionalElementEnumAttribute<T>(string name, T? value) where T : struct
        {
            if (value == null)
            {
                return;
            }
            WriteElementEnumAttribute(name, value.Value);
        }

        public void WriteOptionalElementDoubleAttribute(string elementName, string attributeName, double value,
                                                        double defaultValue)
        {
            if (value == defaultValue)
            {
                return;
            }
            using (WriteContext element = Write(elementName))
            {
                element.SetDouble(attributeName, value);
            }
        }

        /// <summary>
        /// Writes an attribute with an explicit prefix and namespace, bypassing the
        /// qualified-attribute flag.
        /// </summary>
        private void SetString(string localName, string prefix, string namespaceUri, string value)
        {
            _writer.WriteStartAttribute(prefix, localName, namespaceUri);
            _writer.WriteString(value);
            _writer.WriteEndAttribute();
        }

        public void WriteOptionalElementString(string elementName, string value)
        {
            if (value == null)
            {
                return;
            }
            WriteElementString(elementName, value);
        }

        public void SetOptionalBoolean(XmlQualifiedName qualifiedName, bool? value)
        {
            setOptionalBooleanWithNamespace(qualifiedName.LocalName, qualifiedName.Namespace, value);
        }

        public void SetOptionalBoolean(string attributeName, bool? value)
        {
            if (value == null)
            {
                return;
            }

            SetBoolean(attributeName, value.Value);
        }

        /// <summary>
        /// writes ICollection as OPTIONAL elements
        /// </summary>
        public void WriteOptionalElementList<T>(ICollection<T> items, string names, bool forceElement) where T : IOfficeXmlSerializable
        {
            // With forceElement, a null list still writes an empty wrapper element, and an empty
            // list writes the wrapper with no children.
            if (items == null)
            {
                if (forceElement)
                {
                    using (Write(names))
                    {
                    }
                }
                return;
            }
            if (items.Count == 0 && !forceElement)
            {
                return;
            }
            using (WriteContext search = Write(names))
            {
                // The items are written through the wrapper's context, so they nest inside it and
                // share its namespace, flag and data.
                search.WriteElements(items);
            }
        }

        /// <summary>
        /// writes ICollection as OPTIONAL elements 
        ///  <names>
        ///      <name/>
        ///      <name/>
        ///  </names>
        /// </summary>
        public void WriteOptionalElementList<T>(ICollection<T> items, string names) where T : IOfficeXmlSerializable
        {
            if (items == null)
            {
                return;
            }
            if (items.Count == 0)
            {
                return;
            }
            using (WriteContext search = Write(names))
            {
                search.WriteElements(items);
            }
        }

        public void WriteOptionalElementDoubleAttribute(string elementName, double? value)
        {
            if (value == null)
            {
                return;
            }
            WriteElementDoubleAttribute(elementName, "val", value.Value);
        }

        public void WriteOptionalElementStringAttribute(string name, string value)
        {
            if (value == null)
            {
                return;
            }
            WriteElementStringAttribute(name, "val", value);
        }

        public void WriteOptionalElementIntegerAttribute(string elementName, int? value)
        {
            if (value == null)
            {
                return;
            }
            WriteElementIntegerAttribute(elementName, "val", value.Value);
        }

        /// <summary>
        /// Each element is written directly on this context with no wrapper element; a null entry
        /// throws in WriteElement.
        /// </summary>
        public void WriteOptionalElementsWhile(IEnumerable<IOfficeXmlSerializable> elements)
        {
            if (elements == null)
            {
                return;
            }
            foreach (IOfficeXmlSerializable item in elements)
            {
                WriteElement(item);
            }
        }

        public void WriteElementIntegerAttribute(string elementName, int value)
        {
            WriteElementIntegerAttribute(elementName, "val", value);
        }

        [CLSCompliant(false)]
        public void WriteElementUIntegerAttribute(string elementName, uint value)
        {
            WriteElementUIntegerAttribute(elementName, "val", value);
        }

        public void WriteOptionalElementEnumAttribute<T>(string elementName, T value, T defaultValue1,
                                                         T defaultValue2) where T : struct
        {
            WriteOptionalElementEnumAttribute(elementName, "val", value, defaultValue1, defaultValue2);
        }

        internal void WriteElementString(string name, string prefix, string namespaceUri, string value)
        {
            // The child opens the element in the given namespace, and the text goes through the
            // shared writer into it.
            using (Write(name, prefix, namespaceUri))
            {
                _writer.WriteString(value);
            }
        }

        public void WriteOptionalElementEnumAttribute<T>(string name, T value, T defaultValue) where T : struct
        {
            // With the same default given twice, the element is skipped when the value equals it
            // and otherwise always carries the attribute.
            WriteOptionalElementEnumAttribute(name, value, defaultValue, defaultValue);
        }

        public void CopyDataFrom(WriteContext context)
        {
            // Copies the reference, not the entries: both contexts then share one dictionary, or
            // both hold null if the source has none yet.
            _values = context._values;
        }

        /// <summary>
        /// The cast keeps the bits, so -1 is written as 4294967295.
        /// </summary>
        public void SetUIntegerAsInteger(string p, int Id)
        {
            SetUInteger(p, (uint)Id);
        }

        public void SetOptionalUIntegerAsInteger(string attributeName, int value, int defaultValue)
        {
            // Both sides are cast the same way, so the comparison gives the same result as
            // comparing the ints; for example, a value of -1 with a default of 0 writes
            // 4294967295.
            SetOptionalUInteger(attributeName, (uint)value, (uint)defaultValue);
        }

        public void SetOptionalUIntegerAsInteger(string attributeName, int? value)
        {
            if (value == null)
            {
                return;
            }
            SetUInteger(attributeName, (uint)value.Value);
        }
        public T GetData<T>()
        {
            // The type object is the key, so one value is stored per type. For a reference type a
            // missing entry gives null; for a value type the unboxing cast throws
            // NullReferenceException.
            return (T)GetData(typeof(T));
        }

        [Obsolete]
        private Uri GetAvailableUri(string prefix, string suffix)
        {
            return GetAvailableUri(Part, prefix, suffix);
        }

        public Uri GetAvailableUri(string format)
        {
            // Candidates are resolved against this context's part URI, so a relative format lands
            // beside that part.
            return GetAvailableUri(Part, format);
        }

        /// <summary>
        /// Probes prefix1suffix, prefix2suffix and so on until it finds a part URI that is not yet
        /// taken.
        /// </summary>
        [Obsolete]
        private static Uri GetAvailableUri(PackagePart part, string prefix, string suffix)
        {
            int index = 1;
            while (true)
            {
                Uri uri = new Uri(prefix + index + suffix, UriKind.Relative);
                uri = PackUriHelper.ResolvePartUri(part.Uri, uri);

                if (!part.Package.PartExists(uri))
                {
                    return uri;
                }
                index++;
            }
        }

        /// <summary>
        /// format must contain {0}, for example "media/image{0}.png". Without it every probe gives
        /// the same URI and the loop never ends.
        /// </summary>
        private static Uri GetAvailableUri(PackagePart part, string format)
        {
            int index = 1;
            while (true)
            {
                // With the format "media/image{0}.png" from /word/document.xml, the first probe is
                // /word/media/image1.png, then image2, and so on.
                Uri uri = new Uri(string.Format(format, index), UriKind.Relative);
                uri = PackUriHelper.ResolvePartUri(part.Uri, uri);

                if (!part.Package.PartExists(uri))
                {
                    return uri;
                }
                index++;
            }
        }

        public void WriteOptionalUIntegerAsInteger(string elementName, int value, int defaultValue)
        {
            // Only the value is cast; the default stays an int. A value of -1 becomes 4294967295
            // and so never matches a default of -1.
            WriteOptionalUInteger(elementName, (uint)value, defaultValue);
        }

        public void WriteElementUIntegerAttributeAsInteger(string elementName, string attributeName, int value)
        {
            // The cast keeps the bits, so a negative int is written as its large unsigned
            // equivalent.
            WriteElementUIntegerAttribute(elementName, attributeName, (uint)value);
        }

        public void SetOptionalInteger64(string attributeName, long value, long defaultValue)
        {
            if (value == defaultValue)
            {
                return;
            }
            SetInteger64(attributeName, value);
        }

        public void WriteElementBooleanAttribute(string elementName, string attributeName, bool value)
        {
            using (WriteContext element = Write(elementName))
            {
                element.SetBoolean(attributeName, value);
            }
        }

        public void DeclareNamespace(XmlNamespace xmlNamespace)
        {
            DeclareNamespace(xmlNamespace.Prefix, xmlNamespace.NamespaceUri);
        }

        private void SetStringWithNamespace(string attributeName, XmlNamespace ns, string value)
        {
            _writer.WriteStartAttribute(ns.Prefix, attributeName, ns.NamespaceUri);
            _writer.WriteString(value);
            _writer.WriteEndAttribute();
        }

        private void SetOptionalStringWithNamespace(string attributeName, XmlNamespace ns, string value)
        {
            if (value == null)
            {
                return;
            }
            SetStringWithNamespace(attributeName, ns, value);
        }

        public void WriteElementEnum<T>(string elementName, T value)
        {
            // Converted before the element is opened, so an enum value with no mapping throws
            // before anything is written.
            String s = _enumConverter.GetValue(value);
            WriteElementString(elementName, s);
        }

        private void SetOptionalEnumWithNamespace<T>(string attributeName, XmlNamespace xmlNamespace, T? value) where T : struct
        {
            if (value == null)
            {
                return;
            }
            this.SetEnumWithNamespace(attributeName, xmlNamespace, value.Value);
        }

        /// <summary>
        /// Parts are reused by URI. If the part already exists only a relationship is added, and
        /// the cached data is not written again.
        /// </summary>
        public string WriteInlinePart(CachedPart cachedPart)
        {
            PackagePart newPart;
            PackageRelationship relationship;
            // Matched by URI only: an existing part is linked to as it is, whatever its content
            // type or data.
            if (_part.Package.PartExists(cachedPart.Uri))
            {
                relationship = _part.CreateRelationship(cachedPart.Uri, TargetMode.Internal, cachedPart.RelationshipType);
            }
            else
            {
                CreatePart(cachedPart.Uri, cachedPart.RelationshipType, cachedPart.ContentType, out relationship,
                           out newPart);

                using (Stream stream = newPart.GetStream())
                {
                    // The stream is disposed right after writing, so the part's content is
                    // complete when this returns.
                    stream.Write(cachedPart.Data, 0, cachedPart.Data.Length);
                }
            }
            // Both branches add a new relationship, so each call returns a fresh id even when the
            // part is reused.
            return relationship.Id;
        }

        public void SetDate(string attributeName, DateTime date)
        {
            // The date is converted to UTC before writing, so a Local value shifts by the
            // machine's offset.
            SetString(attributeName, XmlConvert.ToString(date, XmlDateTimeSerializationMode.Utc));
        }

        public void WriteElements<T>(IEnumerable<T> items) where T : IOfficeXmlSerializable
        {
            // No null check: a null sequence throws when enumerated, and a null item throws in
            // WriteElement.
            foreach (T item in items)
            {
                WriteElement(item);
            }
        }

        public void SetOptionalInteger64(string name, long? value)
        {
            if (value == null)
            {
                return;
            }
            SetInteger64(name, value.Value);
        }

        public RelatedWriteContext CreateRelatedContext(XmlNamespace xmlNamespace, Uri uri,
            string relationshipType, string contentType, bool forceNamespace)
        {
            RelatedWriteContext result =
                CreateRelatedContext(xmlNamespace, uri, relationshipType, contentType);

            // Overrides the flag after the delegated overload has copied this context's value.
            result._qualifiedAttributes = forceNamespace;
            return result;
        }

        /// <summary>
        /// The caller owns the returned stream and must close it. The part is created without a
        /// compression option.
        /// </summary>
        public Stream CreateRelatedStream(string name, string contentType, string relationshipType, out string rid)
        {
            WriteContext wc = this;

            // name is used as a {0} format, so the new part gets the first index not yet taken.
            Uri path = wc.GetAvailableUri(name);

            // The part is created before the relationship, and its URI comes from probing rather
            // than from resolving a relationship as CreatePart does.
            PackagePart part = wc.Part.Package.CreatePart(path, contentType);

            PackageRelationship rel =
                wc.Part.CreateRelationship(path, TargetMode.Internal, relationshipType);

            // The id is returned through rid so the caller can reference the new part from its
            // XML.
            rid = rel.Id;

            return part.GetStream();
        }

        private void setOptionalBooleanWithNamespace(string name, XmlNamespace ns, bool? value)
        {
            if (value.HasValue)
            {
                SetStringWithNamespace(name, ns, value.Value ? "1" : "0");
            }
        }

        /// <summary>
        /// Caches one value-to-name map per enum type, built by reflection on first use. It is
        /// shared between threads under a lock, and an undefined value throws KeyNotFoundException.
        /// </summary>
        private class EnumConverter
        {
            public string GetValue<T>(T s)
            {
                // The lock covers both building and looking up, so two threads cannot build the
                // same map at the same time.
                lock (map)
                {
                if (!map.ContainsKey(typeof(T)))
                {
                    Dictionary<object, string> list = new Dictionary<object, String>();

                    // The public static fields of an enum type are its members, each holding one
                    // of its values.
                    FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public);

                    foreach (FieldInfo info in fields)
                    {
                        string result = info.Name;
                        object[] attrs=info.GetCustomAttributes(typeof (XmlEnumAttribute), false);
                        // If there are several XmlEnum attributes, the last one wins; without one,
                        // the field name is used.
                        foreach (XmlEnumAttribute attr in attrs)
                        {
                            result = attr.Name;
                        }
                        // The key is the boxed enum value. If two members share a value, the later
                        // field's name wins.
                        list[info.GetValue(null)] = result;
                    }
                    map[typeof(T)] = list;
                }

                // s is boxed for the lookup, and boxed enums compare equal by type and value, so
                // the key matches the one stored above.
                return map[typeof(T)][s];
                }
            }

            /// <summary>
            /// Keyed by enum type; each inner dictionary maps a boxed value to its XML name.
            /// </summary>
            private readonly Dictionary<Type, Dictionary<object, string>> map = new Dictionary<Type, Dictionary<object, string>>();
        }
    }
}
