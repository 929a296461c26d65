/*
 * Represents chart text that is either a string reference or rich text, and reads or writes it as
 * a tx element holding one of those two children.
 */
using System;
using System.ComponentModel;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    public class Text : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        private TextBody _rich;
        private StringReference _strRef;


        public StringReference Reference
        {
            get { return _strRef; }
            set
            {
                _strRef = value;
                notifyPropertyChanged("Reference");
                // Content depends on both fields, so each setter also raises a Content
                // notification.
                notifyPropertyChanged("Content");
            }
        }

        public TextBody TextProperties
        {
            get { return _rich; }
            set
            {
                _rich = value;
                notifyPropertyChanged("TextProperties");
                notifyPropertyChanged("Content");
            }
        }

        public object Content
        {
            get
            {
                // A reference takes precedence over rich text whenever both are set; when neither
                // is set, Content is null.
                if (_strRef != null)
                    return _strRef;
                return TextProperties;
            }
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext itemContext = context.Read("tx"))
            {
                itemContext.PassAttributes();
                // strRef and rich are the only accepted children; any other name throws
                // NotSupportedException carrying that name.
                switch (itemContext.ReaderLocalName)
                {
                    case "strRef":
                        Reference = StringReference.ReadStringReference(itemContext);
                        break;
                    case "rich":
                        TextProperties = itemContext.ReadElementAs<TextBody>("rich");
                        break;
                    default:
                        throw new NotSupportedException(itemContext.Reader.LocalName);
                }
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext itemContext = context.Write("tx"))
            {
                // Uses the same precedence as Content: when Reference is set, TextProperties is
                // not written even if it is present.
                if (Reference != null)
                    itemContext.WriteElement(Reference);
                else
                    itemContext.WriteElementAs(TextProperties, "rich");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void notifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
