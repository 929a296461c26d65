/*
 * Reads and writes one pivotCache element, holding its integer cacheId and the id attribute in the
 * relationship namespace that refers to a related package part. The XML members are explicit
 * interface implementations, so they are reached only through IOfficeXmlSerializable.
 */
using System;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
    internal class PivotCache : IOfficeXmlSerializable
    {
        private int _cacheId;

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext nameSpace = context.Read("pivotCache"))
            {
                CacheId = nameSpace.GetInteger("cacheId");
                Id = nameSpace.GetString(OfficeConstants.RelationshipNamespace + "id");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext nameSpace = context.Write("pivotCache"))
            {
                nameSpace.SetInteger("cacheId", CacheId);
                nameSpace.SetString(OfficeConstants.RelationshipNamespace + "id", Id);
            }
        }

        public int CacheId
        {
            get { return _cacheId; }
            set { _cacheId = value; }
        }

        public String Id;
    }
}
