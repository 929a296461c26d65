using System;
using System.Collections.Generic;
using System.Linq;
using Office.Core.Serialization;

namespace Office.Chart
{
    /// <summary>
    /// Specifies an collection of StringValue that are defined in a single
    /// levels of the Chart control.
    /// </summary>
    public sealed class StringData
        : DataSource,
        IOfficeXmlSerializableAs
    {
        /// <summary>
        /// Gets a collection of string values.
        /// </summary>
        public List<StringValue> StringValues
        {
            get
            {
                return this.actualValues;
            }
        }

        public override IEnumerable<Object> Values
        {
            get
            {
                foreach (StringValue value in actualValues)
                {
                    yield return value;
                }
            }
        }

        /// <summary>
        /// The variable that contains information about the actual values.
        /// </summary>
        readonly List<StringValue> actualValues
            = new List<StringValue>();

        #region IOfficeXmlSerializableAs members

        /// <summary>
        /// Reads from the XML Document that have the tags with a given name.
        /// </summary>
        /// <param name="name">
        /// A qualified name of the tag of this element.
        /// </param>
        /// <param name="context">
        /// A context structure for reader to XML stream.
        /// </param>
        void IOfficeXmlSerializableAs.ReadXmlAs(
            string name, ReadContext context)
        {
            using (ReadContext read = context.Read(name))
            {
                // The stored count is read past and ignored; on write it is recomputed from the
                // values.
                read.ReadOptionalElementString("ptCount");
                // Consumes every consecutive pt element; values are appended, so a second read
                // adds to the existing list.
                while (read.ReaderLocalName == "pt")
                {
                    StringValue value = new StringValue();
                    value.ReadXmlCore(read);
                    actualValues.Add(value);
                }
                Extension = read.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        /// <summary>
        /// Writes an element to the XML Document.
        /// </summary>
        /// <param name="name">
        /// A qualified name of the tag of this element.
        /// </param>
        /// <param name="context">
        /// A context structure for writer to XML stream.
        /// </param>
        void IOfficeXmlSerializableAs.WriteXmlAs(
            string name, WriteContext context)
        {
            using (WriteContext element = context.Write(name))
            {
                using (WriteContext ptCount = element.Write("ptCount"))
                {
                    // Always written from the list size, so it stays consistent with the pt
                    // elements that follow.
                    ptCount.SetInteger("val", actualValues.Count);
                }
                foreach (StringValue value in actualValues)
                {
                    value.WriteXmlCore(element);
                }
                element.WriteOptionalElement(Extension);
            }
        }

        #endregion
        #region Create/read/write methods ------------------------

        /// <summary>
        /// Reads data from a XML stream.
        /// </summary>
        /// <param name="context">
        /// A context structure for reader to XML stream.
        /// </param>
        protected override void ReadXmlCore(ReadContext context)
        {
            IOfficeXmlSerializableAs _this
                = this;
            // Both directions route through the explicit interface with the fixed strLit element
            // name.
            _this.ReadXmlAs("strLit", context);
        }

        /// <summary>
        /// Writes data to a XML stream.
        /// </summary>
        /// <param name="context">
        /// A context structure for writer to XML stream.
        /// </param>
        protected override void WriteXmlCore(WriteContext context)
        {
        IOfficeXmlSerializableAs _this
            = this;
            _this.WriteXmlAs("strLit", context);
        }
        #endregion
    }
}
