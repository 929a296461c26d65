/*
 * Supplies the canonical reference implementations through a factory for numeric, string and
 * multi-level string references, along with the canonical string reference itself. That reference
 * reads an strRef element's formula, optional string cache and optional extension list, and writes
 * back only the cache through WriteData.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Chart
{
    internal sealed class CannonicalStringReference : StringReference
    {
        private string _formula;
        private StringData _stringData;

        public override string Formula
        {
            get { return _formula; }
        }

        public override IEnumerable<StringValue> StringValues
        {
            // Throws NotSupportedException on every access; the values are not exposed through
            // this type.
            get { throw new NotSupportedException(); }
        }

        protected override void ReadXmlCore(Office.Core.Serialization.ReadContext context)
        {
            using (Office.Core.Serialization.ReadContext cStrRef = context.Read("strRef"))
            {
                _formula = cStrRef.ReadElementString("f");
                // The cache is read under the name strCache and written back under the same name
                // in WriteData.
                _stringData = cStrRef.ReadOptionalElementAs<StringData>("strCache");
                Extension = cStrRef.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        protected override void WriteData(Office.Core.Serialization.WriteContext context)
        {
            context.WriteOptionalElementAs(_stringData, "strCache");
        }
    }

    internal sealed class CannonicalReferenceFactory : IReferenceFactory
    {
        #region IReferenceFactory Members

        public NumericReference CreateNumericReference()
        {
            return new CannonicalNumericReference();
        }

        public StringReference CreateStringReference()
        {
            return new CannonicalStringReference();
        }

        public MultiLevelStringReference CreateMultiLevelStringReference()
        {
            return new CannonicalMultiLevelStringReference();
        }

        #endregion
    }
}
