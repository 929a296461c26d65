/*
 * Shows one bitmap in a zoomable viewer, capped at actual size. Source goes through
 * ThumbCreator.Create96DpiSource into the image element, once when the control first loads and
 * again on each later Source change. The _isLoaded flag, shared by the Loaded handler and the
 * property callback, holds back changes made before Loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using BitmapUtils;

namespace WPFComponents.ImageViewer
{
    /// <summary>
    /// Interaction logic for ImageViewer.xaml
    /// </summary>
    public partial class ImageViewer
    {
        public ImageViewer()
        {
            InitializeComponent();
            Loaded += ImageViewer_Loaded;
        }

        private bool _isLoaded;

        private void ImageViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so the initial load runs once, even if Loaded fires again when the
            // control is re-attached to the visual tree.
            Loaded -= ImageViewer_Loaded;

            _isLoaded = true;

            LoadSourceImage();
        }
        public static readonly DependencyProperty
            SourceProperty = DependencyProperty.Register("Source", typeof(BitmapSource), typeof(ImageViewer),
                                                                 new PropertyMetadata(OnBitmapSourceChanged));

        private static void OnBitmapSourceChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var imageViewer = (ImageViewer)dependencyObject;
            var bitmapSource = (BitmapSource)dependencyPropertyChangedEventArgs.NewValue;

            // Before Loaded the value is only stored; ImageViewer_Loaded reads Source then and
            // loads it.
            if (!imageViewer._isLoaded) return;

            imageViewer.LoadSourceImage();

        }

        private void LoadSourceImage()
        {
            try
            {
                viewer.BeginUpdate();


                image.Source = ThumbCreator.Create96DpiSource(Source);




                // Layout is forced before ZoomToFit so the fit is computed against the newly
                // assigned image.
                viewer.UpdateLayout();

                viewer.ZoomToFit();
                // Caps the zoom at 1 so an image smaller than the viewport is shown at actual size
                // instead of enlarged.
                if (viewer.ZoomLevel > 1) viewer.ZoomLevel = 1;
            }
            finally
            {
                // Runs even when conversion or zooming throws, so the BeginUpdate above is always
                // paired.
                viewer.EndUpdate();
            }
        }
        public string StatusPath
        {
            get { return _statusBarItem.Content as string; }
            set { _statusBarItem.Content = value; }
        }
        public BitmapSource Source
        {
            get { return (BitmapSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
