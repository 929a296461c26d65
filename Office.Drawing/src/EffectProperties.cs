/*
 * Base for the two kinds of effect container. Interface reads and writes are forwarded to the
 * subclass's internal ReadXmlCore and WriteXmlCore, and ReadEffectProperties picks the subclass
 * from the name of the element the reader is on.
 */
using System.Windows.Media.Effects;
using Office.Core;
using Office.Core.Serialization;

namespace Office.Drawing
{
    public abstract class EffectProperties : IOfficeXmlSerializable
    {
        #region IOfficeXmlSerializable Members

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            this.ReadXmlCore(context);
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            this.WriteXmlCore(context);
        }

        #endregion
        internal abstract void ReadXmlCore(ReadContext context);

        internal abstract void WriteXmlCore(WriteContext context);

        public static EffectProperties ReadEffectProperties(ReadContext c)
        {
            // Any element name other than "effectLst" or "effectDag" gives null without reading
            // anything from c.
            switch (c.ReaderLocalName)
            {
                case "effectLst":
                    var list = new EffectList();
                    list.ReadXmlCore(c); 
                    return list;
                case "effectDag":
                    var dag = new EffectContainerProperties();
                    dag.ReadXmlCore(c);
                    return dag;
                default:
                    return null;
            }

        }
    }
}
