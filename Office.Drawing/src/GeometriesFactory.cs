using System;
using System.IO;
using System.Windows.Media;
using Image = Office.Drawing.Image;

namespace Office.Drawing
{
    /// <summary>
    /// Describes the natural scalability of the Shape resources describing the path, geometry 
    /// or image used by a shape or ink element. For shapes, these resources are stored in the 
    /// XXXXXXXXXX.compoundResource.xml file. For Ink, they are embedded in the XXXXXX.ink.xml file.
    /// </summary>
    public class GeometriesFactory
    {
	    /// <summary>
	    /// Holds a target size, a geometry collection and an image collection.
	    /// </summary>
	    public GeometriesFactory( double width, double height )
	    {
            Width = width;
            Height = height;
	    }

        public Double Width 
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

	    public Double Height 
        {
            get
            {
                return this.height;
		    }
            set
            {
                this.height = value;
            }
        }

	    public GeometryCollection GeometryCollection
	    {
            get 
            {
                return this.geometryCollection;
            }
            set 
            {
                this.geometryCollection = value;
            }
	    }

        public ImageCollection ImageCollection 
        {
            get 
            {
                return this.imageCollection;
            }
            set 
            {
                this.imageCollection = value;
            }
        }
        /// <summary>
        /// Starts null, unlike the image collection, so GetResource throws until a collection is
        /// assigned.
        /// </summary>
        private GeometryCollection geometryCollection;
        private ImageCollection imageCollection = new ImageCollection();
        private double width;
        private double height;

	    public System.Windows.Media.Geometry GetResource( int resourceId )
	    {
            // The index is passed straight to the collection indexer, so an index outside the
            // collection throws.
            System.Windows.Media.Geometry g = this.GeometryCollection[ resourceId ];
            // Freezing makes the stored geometry read-only; later changes to it then throw.
            g.Freeze();
		    // The geometry is combined with itself in Exclude mode with an empty transform group,
		    // and the result is returned in place of the stored one.
		    g = System.Windows.Media.Geometry.Combine(g, g, GeometryCombineMode.Exclude, new TransformGroup());
		    return g;
	    }

	    public GlyphRun GetGlyph( int resourceId )
	    {
            return new GlyphRun();
	    }

        /// <summary>
        /// Scale the space of crop ellipse effect (DirectX type), by creating a new distribution of color for the new space.
        /// </summary>
        /// <param name="resourceId"> </param>
        /// <param name="cropLeft"> </param>
        /// <param name="cropTop"> </param>
        /// <param name="cropRight"> </param>
        /// <param name="cropBottom"> </param>
        /// <param name="backGroundColor"></param>
        /// <returns> </returns>
        public Image GetImageResource(int resourceId, float cropLeft, float cropTop, float cropRight, float cropBottom, System.Drawing.Color backGroundColor)
	    {
            
            ImageEffectHelper effHelper = new ImageEffectHelper();
		    // Only ids 17, 21 and 23 build a sized helper; 17 uses 360 by 180, the other two 360
		    // by 360.
		    switch( resourceId )
		    {
			    case 17: 
				    effHelper = new ImageEffectHelper(360, 180);
				    effHelper.DrawLuminance(360, 180);
				    effHelper.CalculateCropEffect(cropLeft, cropTop, cropRight, cropBottom, true);
				    break;
			    case 21:
				    effHelper = new ImageEffectHelper(360, 360);
				    effHelper.DrawLuminance(360, 360);
				    effHelper.CalculateCropEffect(cropLeft, cropTop, cropRight, cropBottom, true);
				    break;
			    case 23: 
				    effHelper = new ImageEffectHelper(360, 360);
				    effHelper.DrawLuminance(360, 360);
				    effHelper.CalculateCropEffect(cropLeft, cropTop, cropRight, cropBottom, true);
				    break;

			    // Any other id leaves the default helper, and its image is used as is.
			    default:
				    break;
            }
            return new Image( effHelper.GetImage(), backGroundColor);

	    }

        public Stream GetEffectContentStream()
        {
            EffectHelper effectHelper = new EffectHelper();
            System.Drawing.Imaging.PixelFormat pixelFormat= System.Drawing.Imaging.PixelFormat.Format32bppArgb;
            // Width and Height are truncated to integers; a zero or negative result makes the
            // Bitmap constructor throw.
            System.Drawing.Bitmap imgBitmap = new System.Drawing.Bitmap((int)this.Width, (int)this.Height, pixelFormat);
            System.Drawing.Graphics imageGraph = effectHelper.GetGraphics(imgBitmap);
            // Always returns null; the bitmap and graphics created above are not disposed.
            return null;
        }

    }
}
