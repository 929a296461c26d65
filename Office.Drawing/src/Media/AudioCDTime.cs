/*
 * Reads and writes an element, under a name the caller chooses, that holds a track number and a
 * time value.
 */
using Office.Core.Serialization;

namespace Office.Drawing.Media
{
    class AudioCDTime : IOfficeXmlSerializableAs
    {
        byte track;
        int time;

        #region IOfficeXmlSerializableAs Members

        public void ReadXmlAs(string name, ReadContext context)
        {
            using (ReadContext c = context.Read(name))
            {
                // The track integer is narrowed to a byte, and a missing time reads as 0, which is
                // the same default used on write.
                this.track = (byte) c.GetInteger("track");
                this.time = c.GetOptionalUIntegerAsInteger("time", 0);
            }
        }

        public void WriteXmlAs(string name, WriteContext context)
        {
            using (WriteContext c = context.Write(name))
            {
                c.SetInteger("track", this.track);
                c.SetOptionalUIntegerAsInteger("time", this.time, 0);
            }
        }

        #endregion
    }
}
