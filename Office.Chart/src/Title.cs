using System.ComponentModel;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    /// <summary>
    /// The title of a chart or an axis (title): its text, its layout, whether it overlays the
    /// plot area, and its shape and text properties.
    /// </summary>
    public class Title : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        Text _tx;
        Layout _layout;
        bool? _overlay;
        ShapeProperties _spPr;
        TextBody _txPr;

        public Text Text { get { return _tx; } set { _tx = value; NotifyPropertyChanged("Text"); } }

        public Layout Layout { get { return _layout; } set { _layout = value; NotifyPropertyChanged("Layout"); } }

        /// <summary>
        /// Whether the title lies over the plot area; null when not given.
        /// </summary>
        public bool? Overlay { get { return _overlay; } set { _overlay = value; NotifyPropertyChanged("Overlay"); } }

        public ShapeProperties ShapeProperties { get { return _spPr; } set { _spPr = value; NotifyPropertyChanged("ShapeProperties"); } }

        public TextBody TextProperties { get { return _txPr; } set { _txPr = value; NotifyPropertyChanged("TextProperties"); } }

        public ExtensionElement Extension { get; set; }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext reader = context.Read("title"))
            {
                _tx = reader.ReadOptionalElement<Text>("tx");
                _layout = reader.ReadOptionalElement<Layout>("layout");
                _overlay = reader.ReadOptionalElementBooleanAttribute("overlay");
                _spPr = reader.ReadOptionalElement<ShapeProperties>("spPr");
                _txPr = reader.ReadOptionalElementAs<TextBody>("txPr");
                Extension = reader.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext writer = context.Write("title"))
            {
                writer.WriteOptionalElement(_tx);
                writer.WriteOptionalElement(_layout);
                writer.WriteOptionalElementBooleanAttribute("overlay", _overlay);
                writer.WriteOptionalElement(_spPr);
                writer.WriteOptionalElementAs(_txPr, "txPr");
                writer.WriteOptionalElement(Extension);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
