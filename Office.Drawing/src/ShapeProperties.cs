/*
 * Holds a shape's DrawingML properties (transform, geometry, fill, line, effects, 3D scene and
 * shape, extension list and black-and-white mode) and reads and writes them as a single spPr
 * element. Most setters raise PropertyChanged through notifyPropertyChanged, but the transform
 * does not, either through its setters or through ReadXml. ReadXml and WriteXml handle the child
 * parts in the same fixed order. SafeXfrm and EnsureLineProperties create a missing transform or
 * line object on demand for internal callers.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
    /// <summary>
    /// Class representing common shape properties
    /// </summary>
    public class ShapeProperties : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        public EffectProperties EffectProperties
        {
            get { return _ep; }
            set
            {
                _ep = value;
                notifyPropertyChanged("EffectProperties");

            }
        }

        private EffectProperties _ep;

        public LineProperties LineProperties
        {
            get { return _ln; }
            set
            {
                _ln = value;
                notifyPropertyChanged("LineProperties");
            }
        }

        private LineProperties _ln;

        /// <summary>
        /// The 2D transform for the shape.
        /// </summary>
        public Transform2D Xfrm
        {
            get { return _xfrm; }
            // Unlike most other setters, this one raises no PropertyChanged event, so listeners
            // are not told when the transform is replaced.
            set { _xfrm = value; }
        }

        /// <summary>
        /// Accessor for Xfrm that creates the transform when it is missing.
        /// </summary>
        internal Transform2D SafeXfrm
        {
            get
            {
                // Lazily creates the transform. For example, after reading an spPr with no xfrm,
                // _xfrm is null. The first SafeXfrm read then stores a new Transform2D, so later
                // reads return that same object and WriteXml will write it.
                if (_xfrm == null)
                {
                    _xfrm = new Transform2D();
                }
                return _xfrm;
            }
            set { _xfrm = value; }
        }

        private Transform2D _xfrm;

        /// <summary>
        /// The custom or preset geometry.
        /// </summary>
        public Geometry Geometry
        {
            get { return _geometry; }
            set
            {
                _geometry = value;
                notifyPropertyChanged("Geometry");
            }
        }

        /// <summary>
        /// Gets or sets the fill properties.
        /// </summary>
        /// <value>The fill properties.</value>
        public FillProperties FillProperties
        {
            get { return _fillProp; }
            set
            {
                _fillProp = value;
                notifyPropertyChanged("FillProperties");
            }
        }

        private Geometry _geometry;

        /// <summary>
        /// The 3D scene properties for the shape.
        /// </summary>
        public Scene3D Scene3D
        {
            get { return _scene3D; }
            set
            {
                _scene3D = value;
                notifyPropertyChanged("Scene3D");
            }
        }
        private Scene3D _scene3D;

        /// <summary>
        /// The black and white mode for the shape.
        /// </summary>
        public BlackWhiteMode? BlackWhiteMode
        {
            get { return _bwMode; }
            set
            {
                _bwMode = value;
                notifyPropertyChanged("BlackWhiteMode");
            }
        }

        private BlackWhiteMode? _bwMode;

        /// <summary>
        /// Extensions to shape properties.
        /// </summary>
        public ExtensionElement Extension
        {
            get { return _extension; }
            set
            {
                _extension = value;
                notifyPropertyChanged("Extension");
            }
        }

        /// <summary>
        /// 3D shape properties
        /// </summary>
        public Shape3D Shape3D
        {
            get { return _shape3D; }
            set
            {
                _shape3D = value;
                notifyPropertyChanged("Shape3D");
            }
        }

        #region events

        /// <summary>
        /// The property changed stuff
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Implementation of IOfficeXmlSerializable

        private FillProperties _fillProp;

        private Shape3D _shape3D;
        private ExtensionElement _extension;

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            // Moves into the spPr element. The child context is disposed at the end of the using
            // block, after every part has been read.
            using (ReadContext c = context.ReadAndSwitch("spPr", "http://schemas.openxmlformats.org/drawingml/2006/main", false))
            {
                // The property is nullable, so a shape without a black-and-white mode can keep no
                // value.
                BlackWhiteMode = c.GetOptionalEnum<BlackWhiteMode>("bwMode");
                // Assigned to the field rather than through Xfrm, so no change event is raised for
                // the transform, in line with the Xfrm setter.
                _xfrm = c.ReadOptionalElement<Transform2D>("xfrm");
                // Geometry, fill and effects are each read by their type's own static reader,
                // which is given the spPr context. The other parts are read by a fixed element
                // name.
                Geometry = Office.Drawing.Geometry.ReadGeometry(c);
                FillProperties = Office.Drawing.FillProperties.ReadFillProperties(c);
                // Each assignment here goes through its property setter, so reading raises one
                // PropertyChanged per property, even when the value read is null.
                LineProperties = c.ReadOptionalElement<LineProperties>("ln");
                EffectProperties = Office.Drawing.EffectProperties.ReadEffectProperties(c);
                Scene3D = c.ReadOptionalElement<Scene3D>("scene3d");
                Shape3D = c.ReadOptionalElement<Shape3D>("sp3d");
                Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext c = context.WriteAndSwitch("spPr", DrawingConstants.DrawingNamespace))
            {
                // The write order matches the read order in ReadXml. Keep both in step when adding
                // a part.
                c.SetOptionalEnum("bwMode", BlackWhiteMode);
                // The backing field is written directly, so a transform that was never created is
                // not forced into existence here, unlike with SafeXfrm.
                c.WriteOptionalElement(_xfrm);
                c.WriteOptionalElement(Geometry);
                c.WriteOptionalElement(FillProperties);
                c.WriteOptionalElement(LineProperties);
                c.WriteOptionalElement(EffectProperties);
                c.WriteOptionalElement(Scene3D);
                c.WriteOptionalElement(Shape3D);
                c.WriteOptionalElement(Extension);
            }
        }

        #endregion
        #region Implementation of INotifyPropertyChanged

        private void notifyPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null dereference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        internal LineProperties EnsureLineProperties()
        {
            // Goes through the setter, so PropertyChanged fires only when the line properties are
            // created. An existing object is returned unchanged without an event.
            if (LineProperties == null)
            {
                LineProperties = new LineProperties();
            }
            return LineProperties;
        }

        #endregion
    }
}
