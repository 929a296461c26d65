/*
 * Describes how an image fill is tiled, using optional offsets tx and ty, scales sx and sy, a flip
 * mode and an alignment, all stored in a tile element. Apply turns the flip mode into a WPF
 * TileMode on an ImageBrush and sizes the brush viewport to the image. The offsets, scales and
 * alignment are carried through serialization, but Apply does not read them.
 */
using System.Windows;
using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
    class TileInfoProperties : FillModeProperties
    {
        int? tx;
        int? ty;
        int? sx;
        int? sy;
        TileFlipMode flip;
        RectAlignment? alignment;

        public int? Tx
        {
            get { return tx; }
            set { tx = value; }
        }


        public int? Ty
        {
            get { return ty; }
            set { ty = value; }
        }


        public int? Sx
        {
            get { return sx; }
            set { sx = value; }
        }


        public int? Sy
        {
            get { return sy; }
            set { sy = value; }
        }


        public TileFlipMode Flip
        {
            get { return flip; }
            set { flip = value; }
        }


        public RectAlignment? Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        #region OfficeXmlSerializationBase Members

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext c = context.Read("tile"))
            {
                Tx = c.GetOptionalInteger("tx");
                Ty = c.GetOptionalInteger("ty");
                Sx = c.GetOptionalInteger("sx");
                Sy = c.GetOptionalInteger("sy");
                // A missing flip falls back to TileFlipMode.None, while missing tx, ty, sx, sy and
                // algn attributes leave their properties null.
                Flip = c.GetOptionalEnum<TileFlipMode>("flip", TileFlipMode.None);
                Alignment = c.GetOptionalEnum<RectAlignment>("algn");

            }
        }
        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext c = context.Write("tile"))
            {
                c.SetOptionalInteger("tx", Tx);
                c.SetOptionalInteger("ty", Ty);
                c.SetOptionalInteger("sx", Sx);
                c.SetOptionalInteger("sy", Sy);
                c.SetOptionalEnum<TileFlipMode>("flip", Flip);
                // The null values left by reading absent attributes are passed straight back to
                // the optional setters.
                c.SetOptionalEnum("algn", Alignment);
            }
        }
        #endregion

        override public void Apply(ImageBrush brush)
        {
            // Each of the four TileFlipMode values handled here maps to the TileMode with the same
            // flip, and any other value leaves the brush's TileMode unchanged.
            switch (this.Flip)
            {
                case TileFlipMode.None:
                    brush.TileMode = TileMode.Tile;
                    break;

                case TileFlipMode.X:
                    brush.TileMode = TileMode.FlipX;
                    break;

                case TileFlipMode.Y:
                    brush.TileMode = TileMode.FlipY;
                    break;

                case TileFlipMode.XY:
                    brush.TileMode = TileMode.FlipXY;
                    break;
            }

            // brush.ImageSource must be set before this call because its size is read here. The
            // viewport is one image in size at the origin, in absolute units, so a 100 by 50 image
            // repeats every 100 units across and every 50 units down instead of being stretched to
            // fill the area.
            brush.Viewport = new Rect(new Point(0, 0),
                new Size(brush.ImageSource.Width, brush.ImageSource.Height));
            brush.ViewportUnits = BrushMappingMode.Absolute;

        }

    }
}
