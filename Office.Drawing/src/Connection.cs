/*
 * Holds two integers, Id and Index, and round-trips them as the "id" and "idx" attributes of an
 * element whose name the caller supplies, so the same type can be stored under different tags.
 */
using System;
using Office.Core.Serialization;

namespace Office.Drawing
{
    public class Connection : IOfficeXmlSerializableAs
    {
        private int id;
        private int idx;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public int Index
        {
            get { return idx; }
            set { idx = value; }
        }


        /// <summary>
        /// Id is set through its property and idx straight through the field; both setters only
        /// store the value, so the effect is the same.
        /// </summary>
        void IOfficeXmlSerializableAs.ReadXmlAs(string name, Core.Serialization.ReadContext context)
        {
            using (var c = context.Read(name))
            {
                this.Id = c.GetInteger("id");
                this.idx = c.GetInteger("idx");
            }
        }


        void IOfficeXmlSerializableAs.WriteXmlAs(string name, Core.Serialization.WriteContext context)
        {
            using (var c = context.Write(name))
            {
                c.SetInteger("id", this.Id);
                c.SetInteger("idx", this.idx);
            }
        }
    }
}
