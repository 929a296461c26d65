/*
 * Holds an axis's scaling settings (log base, orientation and optional minimum and maximum) and
 * reads and writes them as the "scaling" element. Both serialization methods are explicit
 * interface implementations, so they can be called only through IOfficeXmlSerializable. Every
 * setter raises PropertyChanged, and reading assigns through the setters, so deserializing fires
 * one notification per property. Read and write handle the children in the same order: logBase,
 * orientation, max, min.
 */
using Office.Core.Serialization;

namespace Office.Chart
{
    public class Scaling : IOfficeXmlSerializable, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Null means not set; these three nullable values are read and written as optional
        /// elements.
        /// </summary>
        private double? logBase;
        private double? maximum;
        private double? minimum;
        /// <summary>
        /// Not nullable: reading falls back to MinimumToMaximum when the element is absent, and
        /// writing always emits it.
        /// </summary>
        private AxisOrientation orientation;

        #region Public Properties
        public double? LogBase
        {
            get { return logBase; }
            // Notifies even when the new value equals the old one; the other setters behave the
            // same way.
            set { logBase = value; notifyPropertyChanged("LogBase"); }
        }

        public AxisOrientation Orientation
        {
            get { return orientation; }
            set { orientation = value; notifyPropertyChanged("Orientation"); }
        }

        public double? Minimum
        {
            get { return minimum; }
            set { minimum = value; notifyPropertyChanged("Minimum"); }
        }

        public double? Maximum
        {
            get { return maximum; }
            set { maximum = value; notifyPropertyChanged("Maximum"); }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void notifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IOfficeXmlSerializable Members

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext elemContext = context.Read("scaling"))
            {
                LogBase = elemContext.ReadOptionalElementDoubleAttribute("logBase");
                // MinimumToMaximum is the value used when no orientation element is present.
                Orientation = elemContext.ReadOptionalElementEnumAttribute("orientation", AxisOrientation.MinimumToMaximum);
                Maximum = elemContext.ReadOptionalElementDoubleAttribute("max");
                Minimum = elemContext.ReadOptionalElementDoubleAttribute("min");
                elemContext.WarnIf("crtExt");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext elemContext = context.Write("scaling"))
            {
                elemContext.WriteOptionalElementDoubleAttribute("logBase", LogBase);
                // Uses the non-optional writer, unlike the three nullable values around it, so an
                // orientation element is always written.
                elemContext.WriteElementEnumAttribute("orientation", Orientation);
                elemContext.WriteOptionalElementDoubleAttribute("max", Maximum);
                elemContext.WriteOptionalElementDoubleAttribute("min", Minimum);
                elemContext.WarnIf("crtExt");
            }
        }

        #endregion
    }
}
