/*
 * Holds the default parts of a shape (shape properties, text body properties, a text list style
 * and a shape style) and moves them to and from an XML element through the read and write
 * contexts. Reading assigns each part through its property setter, so a read raises
 * PropertyChanged once per part. Three getters create an empty part on first access, so they never
 * return null. ShapeStyle is the one part that stays null until it is set or read.
 */
using System.ComponentModel;
using System.Diagnostics;
using Office.Core.Serialization;

namespace Office.Drawing
{
    public class DefaultShapeDefinition : IOfficeXmlSerializableAs, INotifyPropertyChanged, IShape
    {
        /// <summary>
        /// Null until it is first read through TextBodyProperties or assigned. The getter fills it
        /// lazily, so assigning null makes the next get create a fresh empty instance.
        /// </summary>
        private TextBodyProperties bodyPr;

        private TextListStyle lstStyle;

        private ShapeProperties spPr;

        /// <summary>
        /// The only backing field with no lazy creation. It stays null unless it is assigned or
        /// read from an element named style.
        /// </summary>
        private ShapeStyle style;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultShapeDefinition"/> class.
        /// </summary>
        public DefaultShapeDefinition()
        {
        }

        #region Implementation of IOfficeXmlSerializableAs

        /// <summary>
        /// Opens the element called name and reads its children in a fixed order: first shape
        /// properties and text body properties, then the optional list style and shape style. Every
        /// result goes through a setter, so subscribers get one PropertyChanged per part, including
        /// the optional ones.
        /// </summary>
        void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
        {
            using (ReadContext helper = context.Read(name))
            {
                ShapeProperties = helper.ReadElement<ShapeProperties>();
                TextBodyProperties = helper.ReadElement<TextBodyProperties>();
                TextListStyle = helper.ReadOptionalElementAs<TextListStyle>("lstStyle");
                ShapeStyle = helper.ReadOptionalElement<ShapeStyle>("style");
                helper.WarnIf("ext");
            }
        }

        /// <summary>
        /// Writes the children in the same order that ReadXmlAs reads them. The first three values
        /// come through lazy getters and are never null here. ShapeStyle is passed as stored and
        /// may be null.
        /// </summary>
        void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
        {
            using (WriteContext helper = context.Write(name))
            {
                helper.WriteElement(ShapeProperties);
                helper.WriteElement(TextBodyProperties);
                helper.WriteOptionalElementAs(TextListStyle, "lstStyle");
                helper.WriteOptionalElement(ShapeStyle);
                helper.WarnIf("ext");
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
            // Copies the handler to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot make the call hit null.
            PropertyChangedEventHandler eh = PropertyChanged;
            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the shape properties.
        /// </summary>
        /// <value>The shape properties.</value>
        public ShapeProperties ShapeProperties
        {
            [DebuggerStepThrough]
            get
            {
                // Creates an empty ShapeProperties on first access, so the getter never returns
                // null. This creation does not raise PropertyChanged.
                if (spPr == null)
                {
                    spPr = new ShapeProperties();
                }
                return spPr;
            }
            set
            {
                spPr = value;
                notifyPropertyChanged("ShapeProperties");
            }
        }

        #region IShape Members

        /// <summary>
        /// Gets or sets the text body properties.
        /// </summary>
        /// <value>The text body properties.</value>
        public TextBodyProperties TextBodyProperties
        {
            [DebuggerStepThrough]
            get
            {
                if (bodyPr == null)
                {
                    bodyPr = new TextBodyProperties();
                }
                return bodyPr;
            }
            set
            {
                bodyPr = value;
                notifyPropertyChanged("TextBodyProperties");
            }
        }

        /// <summary>
        /// Gets or sets the text list style.
        /// </summary>
        /// <value>The text list style.</value>
        public TextListStyle TextListStyle
        {
            [DebuggerStepThrough]
            get
            {
                if (lstStyle == null)
                {
                    lstStyle = new TextListStyle();
                }
                return lstStyle;
            }
            set
            {
                lstStyle = value;
                notifyPropertyChanged("TextListStyle");
            }
        }

        /// <summary>
        /// Gets or sets the shape style.
        /// </summary>
        /// <value>The shape style.</value>
        public ShapeStyle ShapeStyle
        {
            // Unlike the other getters, this one returns the field as it is, so it yields null
            // when no style was set or read.
            [DebuggerStepThrough]
            get
            {
                return style;
            }
            set
            {
                style = value;
                notifyPropertyChanged("ShapeStyle");
            }
        }

        #endregion
    }
}
