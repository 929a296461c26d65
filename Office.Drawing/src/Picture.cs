/*
 * Models a picture shape built from three parts: non-visual properties, a blip fill that carries
 * the image source, and shape properties. All three getters create a new object whenever their
 * field is null, so they never return null. Width and Height fall back to the image's own size
 * while no transform is set. The "pic" element is read and written in the order non-visual
 * properties, fill, shape properties.
 */
using System;
using Office.Core;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Office.Core.Serialization;
using Office.Drawing;
using System.Collections.ObjectModel;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
    /// <summary>
    /// Represents a picture element
    /// </summary>
    public class Picture : ShapeBase
    {
        //DrawingML classes
        private PictureNonVisual _nvPicPr;
        private BlipFillProperties _blipFill;
        /// <summary>
        /// Gives every picture a rectangle preset geometry with an empty adjust value list before
        /// any image or XML is supplied. SetImageSource replaces the geometry, and ReadXmlCore
        /// replaces the whole object.
        /// </summary>
        private ShapeProperties _spPr = new ShapeProperties()
        {
            Geometry = new PresetGeometry2D()
            {
                Type = ShapeType.Rectangle,
                AdjustValueList = new ObservableCollection<GeometryGuide>()
            }
        };

        /// <summary>
        /// Stretch is kept only in memory: the "pic" element read and written below carries no
        /// stretch value, so it stays Fill after reading.
        /// </summary>
        private Stretch _stretch = Stretch.Fill;

        /// <summary>
        /// Constructs a new picture 
        /// </summary>
        public Picture()
        {
        }

        public override double Height
        {
            get
            {
                // Without a transform, the image itself sets the height; for example, a 640 by 480
                // source with no Xfrm reports Height 480. Reading BlipFillProperties here creates
                // an empty one through its getter if none exists.
                if (this.ShapeProperties.Xfrm == null &&
                    this.BlipFillProperties != null &&
                    this.BlipFillProperties.Blip != null)
                {
                    return this.BlipFillProperties.Blip.Source.Height;
                }
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        public override double Width
        {
            get
            {
                // Width follows the same rule, using the source's Width.
                if (this.ShapeProperties.Xfrm == null &&
                    this.BlipFillProperties != null &&
                    this.BlipFillProperties.Blip != null)
                {
                    return this.BlipFillProperties.Blip.Source.Width;
                }
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }
        /// <summary>
        /// Constructs a new picture for the specified image source
        /// </summary>
        /// <param name="source">The picture source</param>
        public Picture(BitmapSource source):this()
        {
           SetImageSource(source);
        }
        /// <summary>
        /// Gets or sets the identifier used as an Id for this element
        /// </summary>
        public Int32 NavigationId 
        {
            get
            {
                // Goes through the PictureNonVisual getter, so reading or setting the id on a new
                // picture first creates the non-visual properties.
                return this.PictureNonVisual.NonVisualDrawingProps.Id;
            }
            set
            {
                 this.PictureNonVisual.NonVisualDrawingProps.Id = value;
            }
        }

        /// <summary>
        /// Gets or sets the name for this element
        /// </summary>
        public String Name 
        {
            get
            {
                return this.PictureNonVisual.NonVisualDrawingProps.Name;
            }

            set
            {
                this.PictureNonVisual.NonVisualDrawingProps.Name = value;
            }
        }
        /// <summary>
        /// The source for the image
        /// </summary>
        public ImageSource Source 
        {
            get
            {
                return this.BlipFillProperties.Blip.Source;
            }
        }

        /// <summary>
        /// Gets or sets how the image is stretched to fill destination area
        /// </summary>
        public Stretch Stretch
        {
            get
            {
                return _stretch;
            }
            set
            {
                _stretch = value;
                NotifyPropertyChanged("Stretch");
            }
        }

        public PictureNonVisual PictureNonVisual
        {
            get
            {
                if (_nvPicPr == null)
                {
                    _nvPicPr = new PictureNonVisual();
                }
                return _nvPicPr;
            }

            set
            {
                _nvPicPr = value;
                NotifyPropertyChanged("PictureNonVisual");
            }
        }

        public BlipFillProperties BlipFillProperties
        {
            get
            {
                if (_blipFill == null)
                {
                    _blipFill = new BlipFillProperties();
                }
                return _blipFill;
            }
            set
            {
                _blipFill = value;
                NotifyPropertyChanged("BlipFillProperties");
            }
        }

        public override ShapeProperties ShapeProperties
        {
            get
            {
                // The field starts with the rectangle default, so this branch only runs after null
                // has been stored by the setter or by ReadXmlCore.
                if (_spPr == null)
                {
                    _spPr = new ShapeProperties();
                }
                return _spPr;
            }
            set
            {
                _spPr = value;
                NotifyPropertyChanged("ShapeProperties");
            }
        }

        //Helper function to set the required properties
        //Used in constructor
        private void  SetImageSource(BitmapSource src)
	    {
            // Sets the image first, then a transform sized to the source's Width and Height in
            // device-independent units, then a new PresetGeometry2D that replaces the rectangle
            // default.
            this.BlipFillProperties.Blip = new Blip()
            {
                Source = src
            };
            this.ShapeProperties.SafeXfrm = new Transform2D()
            {
                Size = new PositiveSize2D(src.Width,src.Height)
            };
            this.ShapeProperties.Geometry = new PresetGeometry2D();
	    }

        protected override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext cc = context.Read("pic"))
            {
                this.PictureNonVisual = cc.ReadElement<PictureNonVisual>();
                this.BlipFillProperties = cc.ReadElement<BlipFillProperties>();
                // The shape properties are stored straight into the field. Unlike the other two
                // parts, no ShapeProperties change notification is raised while reading.
                this._spPr = cc.ReadElement<ShapeProperties>();
            }
        }

        protected override void WriteXmlCore(WriteContext context)
        {
            using (context.Write("pic"))
            {
                // Writes through the getters, so parts that were never set are written as newly
                // created objects; the order matches ReadXmlCore.
                context.WriteElement(this.PictureNonVisual);
                context.WriteElement(this.BlipFillProperties);
                context.WriteElement(this.ShapeProperties);
            }
        }
    }
}
