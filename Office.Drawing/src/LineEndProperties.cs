/*
 * Holds the look of a line end (its type, width and length) and reads and writes them as XML
 * attributes named type, w and len. A missing type attribute reads as LineEndType.None, and Type
 * is always written. Width and length stay nullable: a missing attribute reads as null, and they
 * go through the optional setter on write. Each property setter raises PropertyChanged.
 */
using System.ComponentModel;
using System.Diagnostics;
using Office.Core.Serialization;

namespace Office.Drawing
{
    public class LineEndProperties : IOfficeXmlSerializableAs, INotifyPropertyChanged
    {
        private LineEndLength? len;

        /// <summary>
        /// Not nullable, unlike w and len. Before any read or set, it holds the enum's default
        /// value.
        /// </summary>
        private LineEndType type;

        private LineEndWidth? w;

        /// <summary>
        /// Initializes a new instance of the <see cref="LineEndProperties"/> class.
        /// </summary>
        public LineEndProperties()
        {
        }

        #region Implementation of IOfficeXmlSerializableAs

        void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
        {
            using (ReadContext helper = context.Read(name))
            {
                // A missing type attribute yields LineEndType.None because Type cannot hold null.
                // The w and len attributes have no fallback.
                Type = helper.GetOptionalEnum<LineEndType>("type", LineEndType.None);
                Width = helper.GetOptionalEnum<LineEndWidth>("w");
                Length = helper.GetOptionalEnum<LineEndLength>("len");
            }
        }

        /// <summary>
        /// Type is written with SetEnum every time, even when it is None. Width and Length are
        /// handed to SetOptionalEnum along with their possible null.
        /// </summary>
        void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
        {
            using (WriteContext helper = context.Write(name))
            {
                helper.SetEnum("type", Type);
                helper.SetOptionalEnum("w", Width);
                helper.SetOptionalEnum("len", Length);
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void notifyPropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the call on the same handler list.
            PropertyChangedEventHandler eh = PropertyChanged;
            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public LineEndType Type
        {
            [DebuggerStepThrough]
            get
            {
                return type;
            }
            set
            {
                type = value;
                notifyPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public LineEndWidth? Width
        {
            [DebuggerStepThrough]
            get
            {
                return w;
            }
            set
            {
                // Any value, null included, is stored and announced. Nothing checks whether it
                // differs from the current one.
                w = value;
                notifyPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
        public LineEndLength? Length
        {
            [DebuggerStepThrough]
            get
            {
                return len;
            }
            set
            {
                len = value;
                notifyPropertyChanged("Length");
            }
        }
    }
}
