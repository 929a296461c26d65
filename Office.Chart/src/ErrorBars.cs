/*
 * Models one chart error-bar element and converts it to and from its "errBars" XML form. Every
 * public setter stores the value and raises PropertyChanged with the property's name. ReadXml
 * assigns through those setters, so loading raises one notification per property. ReadXml and
 * WriteXml visit the child elements in the same fixed sequence: direction, bar type, value type,
 * end-cap flag, plus and minus sources, fixed value, shape properties and extension list. The
 * optional readers depend on the name of the current element, so both methods must keep that
 * sequence.
 */
using System.ComponentModel;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    public class ErrorBars : IOfficeXmlSerializable, IShape, INotifyPropertyChanged
    {
        /// <summary>
        /// Element name used both to open the element when reading and to create it when writing.
        /// </summary>
        internal const string xmlName = "errBars";
        private ExtensionElement _extension;
        private ErrorBarDirection direction;
        private NumericDataSource minus;
        private bool noEndCap;
        private NumericDataSource plus;
        private ShapeProperties spPr;
        private ErrorBarType type;
        /// <summary>
        /// Fixed error amount, taken from the val attribute of the val child element; 0.0 when that
        /// element is absent.
        /// </summary>
        private double val;
        private ErrorBarValueType valueType;
        public ExtensionElement Extension
        {
            get
            {
                return _extension;
            }
            set
            {
                _extension = value;
                notifyPropertyChanged("Extension");
            }
        }
        public double Value
        {
            get { return val; }
            set
            {
                val = value;
                notifyPropertyChanged("Value");
            }
        }

        public NumericDataSource Minus
        {
            get { return minus; }
            set
            {
                minus = value;
                notifyPropertyChanged("Minus");
            }
        }
        public NumericDataSource Plus
        {
            get { return plus; }
            set
            {
                plus = value;
                notifyPropertyChanged("Plus");
            }
        }
        public bool NoEndCap
        {
            get { return noEndCap; }
            set
            {
                noEndCap = value;
                notifyPropertyChanged("NoEndCap");
            }
        }
        public ErrorBarValueType ValueType
        {
            get { return valueType; }
            set
            {
                valueType = value;
                notifyPropertyChanged("ValueType");
            }
        }
        public ErrorBarType Type
        {
            get { return type; }
            set
            {
                type = value;
                notifyPropertyChanged("Type");
            }
        }
        public ErrorBarDirection Direction
        {
            get { return direction; }
            set
            {
                direction = value;
                notifyPropertyChanged("Direction");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext itemContext = context.Read(xmlName))
            {
                // errDir is optional: a missing element yields ErrorBarDirection.X, the same
                // default passed when writing.
                Direction = itemContext.ReadOptionalElementEnumAttribute("errDir", ErrorBarDirection.X);
                // errBarType and errValType use the non-optional readers, unlike the optional
                // elements around them.
                Type = itemContext.ReadElementEnumAttribute<ErrorBarType>("errBarType");
                ValueType = itemContext.ReadElementEnumAttribute<ErrorBarValueType>("errValType");
                NoEndCap = itemContext.ReadOptionalElementBooleanAttribute("noEndCap", false);
                // Plus and Minus stay null unless the current element is named plus or minus
                // respectively. Inside, a numRef or numLit child picks the concrete source type,
                // and any other child throws NotSupportedException.
                Plus = NumericDataSource.ReadOptionalNumericDataSource("plus", itemContext);
                Minus = NumericDataSource.ReadOptionalNumericDataSource("minus", itemContext);
                // A file whose errBars holds only errDir, errBarType and errValType reads NoEndCap
                // as false, Plus and Minus as null and Value as 0.0.
                Value = itemContext.ReadOptionalElementDoubleAttribute("val", "val", 0.0);
                ShapeProperties = itemContext.ReadOptionalElement<ShapeProperties>("spPr");
                Extension = itemContext.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext itemContext = context.Write(xmlName))
            {
                itemContext.WriteOptionalElementEnumAttribute("errDir", Direction, ErrorBarDirection.X);
                itemContext.WriteElementEnumAttribute<ErrorBarType>("errBarType", Type);
                itemContext.WriteElementEnumAttribute<ErrorBarValueType>("errValType", ValueType);
                itemContext.WriteOptionalElementBooleanAttribute("noEndCap", NoEndCap);
                // Plus and Minus are each wrapped in their own plus or minus element, which is the
                // shape ReadNumericDataSource expects when reading back; a null source writes
                // nothing.
                if (Plus != null)
                    using (WriteContext op = itemContext.Write("plus"))
                        op.WriteElement(Plus);
                if (Minus != null)
                    using (WriteContext om = itemContext.Write("minus"))
                        om.WriteElement(Minus);
                // Passes 0 as the default, the same 0.0 that is used when reading.
                itemContext.WriteOptionalElementDoubleAttribute("val", "val", Value, 0d);
                itemContext.WriteOptionalElement(ShapeProperties);
                itemContext.WriteOptionalElement(Extension);
            }
        }


        public ShapeProperties ShapeProperties
        {
            // Unlike PlotArea, this getter does no lazy creation, so it returns null when no spPr
            // was read or set.
            get { return spPr; }
            set
            {
                spPr = value;
                notifyPropertyChanged("ShapeProperties");
            }
        }
        private void notifyPropertyChanged(string propertyName)
        {
            // The handler is checked for null because invoking an event with no subscribers would
            // throw a NullReferenceException.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
