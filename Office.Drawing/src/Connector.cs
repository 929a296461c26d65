/*
 * Models a connector shape that reads and writes itself as a cxnSp XML element and reports every
 * property change through PropertyChanged. ReadXml reads the macro and fPublished attributes
 * first, then the non-visual properties, the shape properties and the optional style child
 * elements. WriteXml emits the same items in the same order. Both serializer methods are explicit
 * interface implementations, so callers reach them only through IOfficeXmlSerializable. ReadXml
 * assigns through the public setters, so loading raises a change notification for each of the five
 * properties.
 */
namespace Office.Drawing
{
    using System.ComponentModel;
    using System.Windows;
    using Office.Core.Serialization;

    public class Connector : IAnchored, IOfficeXmlSerializable, INotifyPropertyChanged, IShape
    {
        private bool fPublished;
        private string macro;
        private ConnectorNonVisual nvCxnSpPr;
        private ShapeProperties spPr;
        private ShapeStyle style;

        public ConnectorNonVisual ConnectorNonVisual
        {
            get { return this.nvCxnSpPr; }
            set
            {
                this.nvCxnSpPr = value;
                this.NotifyPropertyChanged("ConnectorNonVisual");
            }
        }

        public ShapeProperties ShapeProperties
        {
            get { return this.spPr; }
            set
            {
                this.spPr = value;
                this.NotifyPropertyChanged("ShapeProperties");
            }
        }

        public ShapeStyle Style
        {
            get { return this.style; }
            set
            {
                this.style = value;
                this.NotifyPropertyChanged("Style");
            }
        }

        public string Macro
        {
            get { return this.macro; }
            set
            {
                this.macro = value;
                this.NotifyPropertyChanged("Macro");
            }
        }

        public bool PublishedToServer
        {
            get { return this.fPublished; }
            set
            {
                this.fPublished = value;
                this.NotifyPropertyChanged("PublishedToServer");
            }
        }

        #region IOfficeXmlSerializable Members

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read("cxnSp"))
            {
                this.Macro = c.GetOptionalString("macro");
                // The false default here matches the default WriteXml passes to
                // SetOptionalBoolean, so reading and writing agree on it.
                this.PublishedToServer = c.GetOptionalBoolean("fPublished", false);
                this.ConnectorNonVisual = c.ReadElement<ConnectorNonVisual>();
                this.ShapeProperties = c.ReadElement<ShapeProperties>();
                // Only style is read as an optional element by name; the two children before it
                // are read as required elements.
                this.Style = c.ReadOptionalElement<ShapeStyle>("style");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write("cxnSp"))
            {
                c.SetOptionalString("macro", this.Macro);
                c.SetOptionalBoolean("fPublished", this.PublishedToServer, false);
                c.WriteElement(this.ConnectorNonVisual);
                c.WriteElement(this.ShapeProperties);
                c.WriteOptionalElement(this.Style);
            }
        }

        #endregion

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Copies the handler to a local before the null check, so a subscriber removed on another
        /// thread between the check and the call cannot cause a null invocation.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler ph = this.PropertyChanged;
            if (ph != null)
            {
                ph(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
