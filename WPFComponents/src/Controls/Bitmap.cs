using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WPFComponents.Controls
{
    /// <summary>
    /// Shows a bitmap at its own size, one image pixel per screen pixel, placed on whole device
    /// pixels so that it is not blurred the way a scaled Image is.
    /// </summary>
    public class Bitmap : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(BitmapSource), typeof(Bitmap),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        public Bitmap()
        {
            SnapsToDevicePixels = true;
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
        }

        public BitmapSource Source
        {
            get { return (BitmapSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return GetPixelSize();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return GetPixelSize();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var source = Source;
            if (source == null)
            {
                return;
            }

            // Moves the picture onto the device pixel grid.
            var offset = new Point();
            var target = PresentationSource.FromVisual(this);
            if (target != null && target.CompositionTarget != null && target.RootVisual != null && target.RootVisual.IsAncestorOf(this))
            {
                var toDevice = target.CompositionTarget.TransformToDevice;
                var origin = toDevice.Transform(TransformToAncestor(target.RootVisual).Transform(new Point()));
                var snapped = new Point(Math.Round(origin.X), Math.Round(origin.Y));
                var fromDevice = target.CompositionTarget.TransformFromDevice;
                offset = fromDevice.Transform(new Point(snapped.X - origin.X, snapped.Y - origin.Y));
            }

            drawingContext.DrawImage(source, new Rect(offset, GetPixelSize()));
        }

        /// <summary>
        /// The bitmap's pixel size in device-independent units of this screen.
        /// </summary>
        private Size GetPixelSize()
        {
            var source = Source;
            if (source == null)
            {
                return new Size();
            }

            var target = PresentationSource.FromVisual(this);
            var fromDevice = target != null && target.CompositionTarget != null
                                 ? target.CompositionTarget.TransformFromDevice
                                 : Matrix.Identity;
            return (Size)fromDevice.Transform(new Vector(source.PixelWidth, source.PixelHeight));
        }
    }
}
