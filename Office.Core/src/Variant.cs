/*
 * Stores one value as an XML element named "variant" whose single child element is named by a type
 * code, and reads it back. ReadXml opens the "variant" element through the context, and ReadItem
 * picks a parser from the child's local name. WriteXml does the reverse: WriteItem picks the child
 * name from the value's runtime type. A nested Variant is handled through ReadElement and
 * WriteElement, so the two directions stay paired by type code. Both directions share the _item
 * field.
 */
using System;
using Office.Core.Serialization;

namespace Office.Core
{
    internal class Variant : IOfficeXmlSerializable
    {
        /// <summary>
        /// Holds the last value read or the next one to write. If it is still null, WriteXml throws
        /// through WriteItem.
        /// </summary>
        private object _item;

        public void ReadXml(ReadContext context)
        {
            using (ReadContext child = context.Read("variant"))
            {
                _item = ReadItem(child);
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext child = context.Write("variant"))
            {
                WriteItem(_item, child);
            }
        }

        public static object ReadItem(ReadContext context)
        {
            // The switch is on the element's local name as a vt type code. Integer parsing uses the
            // current culture, while floating-point parsing uses the invariant culture, as writing does.
            switch (context.ReaderLocalName)
            {
                case "lpstr":
                    // Each case passes the name it switched on as the expected element name, so it
                    // reads the same element it matched.
                    return context.ReadElementString(context.ReaderLocalName);

                case "i1":
                    return SByte.Parse(context.ReadElementString(context.ReaderLocalName));
                case "i2":
                    return Int16.Parse(context.ReadElementString(context.ReaderLocalName));
                case "i4":
                    return Int32.Parse(context.ReadElementString(context.ReaderLocalName));
                case "i8":
                    return Int64.Parse(context.ReadElementString(context.ReaderLocalName));

                case "ui1":
                    return Byte.Parse(context.ReadElementString(context.ReaderLocalName));
                case "ui2":
                    return UInt16.Parse(context.ReadElementString(context.ReaderLocalName));
                case "ui4":
                    return UInt32.Parse(context.ReadElementString(context.ReaderLocalName));
                case "ui8":
                    return UInt64.Parse(context.ReadElementString(context.ReaderLocalName));

                case "r4":
                    return Single.Parse(context.ReadElementString(context.ReaderLocalName), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                case "r8":
                    return Double.Parse(context.ReadElementString(context.ReaderLocalName), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                case "bool":
                    // Boolean.Parse ignores case, so it accepts the lowercase text that
                    // GetXmlBooleanString writes. "1" or "0" throw FormatException.
                    return Boolean.Parse(context.ReadElementString(context.ReaderLocalName));
                case "variant":
                    // Returns the inner Variant object itself, not its unwrapped value. Writing it
                    // back goes through the IOfficeXmlSerializable branch of WriteItem.
                    return context.ReadElement<Variant>();
                case "lpwstr":
                case "bstr":
                case "date":
                case "filetime":
                case "cy":
                case "error":
                case "clsid":
                case "cf":
                    // These types are recognised but have no reader yet. Any name not listed
                    // throws NotSupportedException.
                    throw new NotImplementedException();
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The type checks run in order. Floating-point values are written with the invariant
        /// culture so the decimal point is always '.'.
        /// </summary>
        public static void WriteItem(object o, WriteContext context)
        {
            // A null value has no type code, so it throws before any element is written.
            if (o == null)
                throw new NotImplementedException();

            if (o is Boolean)
            {
                using (WriteContext child = context.Write("bool"))
                {
                    child.WriteString(GetXmlBooleanString((bool)o));
                }
                return;
            }

            // Single and Double are checked before GetTypeName, which returns null for them.
            // Moving them there would write them with plain ToString and lose the invariant
            // culture.
            if (o is Single)
            {
                using (WriteContext child = context.Write("r4"))
                {
                    child.WriteString(((Single)o).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                }
                return;
            }

            if (o is Double)
            {
                using (WriteContext child = context.Write("r8"))
                {
                    child.WriteString(((Double)o).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                }
                return;
            }

            // Strings and integer types are written with ToString. Other objects are written only
            // when they serialise themselves, and anything else throws.
            string typeName = GetTypeName(o);
            if (typeName != null)
            {
                using (WriteContext child = context.Write(typeName))
                {
                    child.WriteString(o.ToString());
                }
                return;
            }

            IOfficeXmlSerializable ser = o as IOfficeXmlSerializable;
            if (ser != null)
            {
                // A nested Variant takes this path and writes its own "variant" element, which
                // ReadItem reads back through its "variant" case.
                context.WriteElement(ser);
                return;
            }

            throw new NotImplementedException();
        }

        internal static string GetXmlBooleanString(bool o)
        {
            // XML Schema booleans are lowercase, unlike bool.ToString, which gives "True".
            if (o == false)
                return "false";
            else
                return "true";
        }

        /// <summary>
        /// Maps each type to the element name that ReadItem parses back. For example, an Int16
        /// holding 7 becomes "i2" with the text "7" and reads back as an Int16. Booleans and
        /// floating-point types are not listed because WriteItem handles them before calling this
        /// method.
        /// </summary>
        static string GetTypeName(object o)
        {
            if (o is String)
                return "lpstr";

            if (o is Byte)
                return "ui1";
            if (o is SByte)
                return "i1";

            if (o is Int16)
                return "i2";
            if (o is UInt16)
                return "ui2";

            if (o is Int32)
                return "i4";
            if (o is UInt32)
                return "ui4";

            if (o is Int64)
                return "i8";
            if (o is UInt64)
                return "ui8";

            // Returning null lets WriteItem go on to its serialisable check.
            return null;
        }
    }
}
