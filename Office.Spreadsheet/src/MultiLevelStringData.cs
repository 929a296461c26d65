/*
 * Reads a multiLvlStrCache element only to move past it: the ptCount element, each consecutive lvl
 * element and the extLst element are consumed, and none of their data is stored.
 */
using System;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    internal class MultiLevelStringData : IOfficeXmlSerializableAs
    {
        #region IOfficeXmlSerializableAs Members

        public void ReadXmlAs(string name, ReadContext context)
        {
            using (ReadContext r = context.Read("multiLvlStrCache"))
            {
                r.Eat("ptCount");
                while (r.ReaderLocalName == "lvl")
                {
                    r.EatForNow("lvl");
                }
                r.Eat("extLst");
            }
        }

        public void WriteXmlAs(string name, WriteContext context)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
