/*
 * Represents one legend entry, identified by Index, that is either hidden or carries its own text
 * formatting, and reads and writes it as a legendEntry element. Hidden is not stored on its own:
 * Delete is true exactly when TextProperties is null, and WriteXml turns that null into a delete
 * element with val true.
 */
using System;
using System.ComponentModel;
using Office.Core;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    public class LegendEntry
        : IOfficeXmlSerializable,
          INotifyPropertyChanged
    {
        /// <summary>
        /// Derived on each call, so assigning null to TextProperties or calling SetDelete hides the
        /// entry.
        /// </summary>
        public bool Delete { get { return (TextProperties == null); } }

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

        public int Index 
        {
            get 
            {
                return _idx;
            }
            set
            {
                _idx = value;
                notifyPropertyChanged("Index");
            }
        }

        public TextBody TextProperties
        {
            get
            {
                return _txPr;
            }
            set
            {
                _txPr = value;
                notifyPropertyChanged("TextProperties");
            }
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var container = context.Read("legendEntry"))
            {
                Index = container.ReadElementIntegerAttribute("idx");
                // txPr is read only when delete is absent or false. A true delete leaves
                // TextProperties as it was, which on a new instance is null, so Delete reads true.
                if (!container.ReadOptionalElementBooleanAttribute("delete", false)) 
                    TextProperties = container.ReadOptionalElementAs<TextBody>("txPr");
                Extension = container.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var container = context.Write("legendEntry"))
            {
                // Index is written first, before the delete-or-txPr choice, in the order ReadXml
                // reads it.
                container.WriteElementIntegerAttribute("idx", Index);
                if (TextProperties == null)
                {
                    container.WriteElementBooleanAttribute("delete", "val", true);
                }
                else
                {
                    container.WriteElementAs(TextProperties, "txPr");
                }
                container.WriteOptionalElement(Extension);
            }
        }

        /// <summary>
        /// Clears the field directly, so unlike assigning null to TextProperties it raises no
        /// PropertyChanged event.
        /// </summary>
        public void SetDelete()
        {
            _txPr = null;
        }

        private ExtensionElement _extension;
        private int _idx;

        private TextBody _txPr;

        #region INotifyPropertyChanged-Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void notifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
