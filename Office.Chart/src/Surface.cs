using Office.Core.Serialization;
using System.ComponentModel;
using Office.Drawing;

namespace Office.Chart
{
	/// <summary>
	/// Defines the surface of a chart.
	/// </summary>
	public class Surface : IOfficeXmlSerializableAs, INotifyPropertyChanged, IShape
	{
		private ExtensionElement _extension;
		/// <summary>
		/// Starts as an empty object, but ReadXmlAs replaces it with whatever is read for spPr.
		/// </summary>
		ShapeProperties spPr = new ShapeProperties();

        /// <summary>
        /// Initializes a new instance of the <see cref="Surface"/> class.
        /// </summary>
        public Surface() { }

        /// <summary>
        /// Gets or sets the extension.
        /// </summary>
        /// <value>The extension.</value>
        public ExtensionElement Extension
        {
            get { return this._extension; }
            set { this._extension = value; this.notifyPropertyChanged("Extension"); }
        }

        #region Serialization Members

        void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
        {
            // The caller supplies the element name, so the same type is stored under different
            // parent element names.
            using (ReadContext c = context.Read(name))
            {
                // A missing thickness reads as 0. WriteXmlAs omits the element when the value is
                // 0, so 0 round-trips as absent.
                this.Thickness = (int)c.ReadOptionalElementUIntegerAttribute("thickness").GetValueOrDefault();
                this.ShapeProperties = c.ReadOptionalElement<ShapeProperties>("spPr");
                // Assigns the field, so unlike the other reads here no PictureOptions notification
                // is raised.
                pictureOptions = c.ReadOptionalElement<PictureOptions>("pictureOptions");
                this.Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
        {
            using (WriteContext c = context.Write(name))
            {
                // A negative Thickness becomes a large unsigned value in an unchecked context; for
                // example, -1 writes 4294967295.
                c.WriteOptionalElementUIntegerAttribute("thickness", "val", (uint)this.Thickness, 0);
                c.WriteOptionalElement(this.ShapeProperties);
                c.WriteOptionalElement(pictureOptions);
                c.WriteOptionalElement(this.Extension);
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void notifyPropertyChanged(string propertyName)
        {
            // The local copy guards against the handler list becoming null between the check and
            // the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the thickness of the surface.
        /// </summary>
        /// <value>The thickness.</value>
        public int Thickness {
            get { return this.thickness; }
            set { this.thickness = value;this.notifyPropertyChanged("Thickness"); }
        }
        int thickness;

        /// <summary>
        /// Gets or sets the shape properties.
        /// </summary>
        /// <value>The shape properties.</value>
        public ShapeProperties ShapeProperties {
            get { return this.spPr; }
            set { this.spPr = value; this.notifyPropertyChanged("ShapeProperties"); }
        }

        /// <summary>
        /// Gets or sets the picture options.
        /// </summary>
        /// <value>The picture options.</value>
        public PictureOptions PictureOptions{
            get { return this.pictureOptions; }
            set { this.pictureOptions = value; this.notifyPropertyChanged("PictureOptions"); }
        }
        PictureOptions pictureOptions;
	}
}
