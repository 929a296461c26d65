/*
 * Holds one chart band's index and optional shape properties, and reads and writes them as a
 * "bandFmt" element with an "idx" attribute and an optional "spPr" child. Each assignment to
 * either property raises PropertyChanged with that property's name.
 */
using System;
using System.ComponentModel;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    public class BandFormat : IOfficeXmlSerializable, INotifyPropertyChanged, IShape
    {
        private int index;
        private ShapeProperties spPr;

        public int Index
        {
            get { return index; }
            // Private, so outside of construction only ReadXml sets the index, and a new instance
            // keeps 0 until read.
            private set
            {
                index = value;
                notifyPropertyChanged("Index");
            }
        }

        public ShapeProperties ShapeProperties
        {
            get { return spPr; }
            set
            {
                spPr = value;
                notifyPropertyChanged("ShapeProperties");
            }
        }

        #region IOfficeXmlSerializable Members

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var ctx = context.Read("bandFmt"))
            {
                // Assigning through the properties rather than the fields raises PropertyChanged
                // for both values during reading.
                Index = ctx.ReadElementIntegerAttribute("idx");
                ShapeProperties = ctx.ReadOptionalElement<ShapeProperties>("spPr");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var ctx = context.Write("bandFmt"))
            {
                ctx.WriteElementIntegerAttribute("idx" , Index);
                ctx.WriteOptionalElement(ShapeProperties);
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void notifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so this check skips raising it.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
