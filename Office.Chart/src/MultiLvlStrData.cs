/*
 * Holds a multi-level string cache made of an optional point count, a list of levels and an
 * optional extension list, and moves it to and from the element named by xmlName. A read clears
 * the level list before refilling it with the consecutive lvl elements. When ptCount is absent it
 * stays null, and null is what the writer is passed.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Chart
{
    class MultiLvlStrData : IOfficeXmlSerializable
    {
        List<Level> _lvls = new List<Level>();
        ExtensionList extLst;
        int? ptCount;

        /// <summary>
        /// Internal so other chart code can match this element name.
        /// </summary>
        internal const string xmlName = "multiLvlStrCache";

        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            using (ReadContext r = context.Read(xmlName))
            {
                ptCount = r.ReadOptionalElementIntegerAttribute("ptCount");
                _lvls.Clear();
                _lvls.AddRange(r.ReadOptionalWhile<Level>("lvl"));
                extLst = r.ReadOptionalElement<ExtensionList>("extLst");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext w = context.Write(xmlName))
            {
                w.WriteOptionalElementIntegerAttribute("ptCount", ptCount);
                w.WriteElements(_lvls);
                w.WriteOptionalElement(extLst);
            }
        }

        #endregion
    }
}
