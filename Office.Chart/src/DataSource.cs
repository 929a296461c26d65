using System;
using System.Collections.Generic;
using System.ComponentModel;
using Office.Core.Serialization;

namespace Office.Chart
{
    /// <summary>
    /// Base of the data a series takes its categories and values from: references to cells
    /// (strRef, numRef, multiLvlStrRef) or literal data (strLit, numLit). Subclasses read and
    /// write their own element; a data source that only lives in memory has no XML form.
    /// </summary>
    public abstract class DataSource : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// The values of the source, in index order.
        /// </summary>
        public abstract IEnumerable<object> Values { get; }

        /// <summary>
        /// The extension list of the element, kept as read.
        /// </summary>
        public ExtensionElement Extension { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void ReadXmlCore(ReadContext context)
        {
            throw new NotSupportedException(GetType().Name);
        }

        protected virtual void WriteXmlCore(WriteContext context)
        {
            throw new NotSupportedException(GetType().Name);
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            ReadXmlCore(context);
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            WriteXmlCore(context);
        }

        /// <summary>
        /// Reads the data source inside the named wrapper (cat, xVal and so on), or returns null
        /// without reading when the current element has another name. The wrapper must hold one
        /// of the five kinds of data; any other child throws NotSupportedException.
        /// </summary>
        internal static DataSource ReadOptionalDataSource(string name, ReadContext context)
        {
            if (context.ReaderLocalName != name)
                return null;
            using (var c = context.Read(name))
            {
                switch (c.ReaderLocalName)
                {
                    case "multiLvlStrRef":
                        return MultiLevelStringReference.ReadMultiLevelStringReference(c);
                    case "numRef":
                        return NumericReference.ReadNumericReference(c);
                    case "numLit":
                        return c.ReadElement<NumericLiteral>();
                    case "strRef":
                        return StringReference.ReadStringReference(c);
                    case "strLit":
                        return c.ReadElement<StringData>();
                    default:
                        throw new NotSupportedException(c.ReaderLocalName);
                }
            }
        }
    }
}
