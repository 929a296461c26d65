/*
 * Converts GDI+ bitmaps and icons into WPF image sources and answers visual-tree questions. These
 * cover whether an element has an ancestor of some type or a given ancestor, which ScrollViewer
 * lies under an element, and whether a mouse event started inside an ItemsControl item's
 * container. The tree helpers walk VisualTreeHelper parents upward or children depth-first, and
 * treat a null element as a miss.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Brush = System.Windows.Media.Brush;

namespace WPFComponents.Utils
{
    public static class WpfHelpers
    {
        public static ImageSource ToImageSource(this Bitmap bitmap)
        {
            var bitmapDecoder = new BitmapImage();
            using (var memoryStream = new System.IO.MemoryStream())
            {
                // Encoding to PNG in memory lets BitmapImage decode the bitmap; OnLoad makes it
                // read the whole stream during EndInit, so the image stays usable after the stream
                // is disposed.
                bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);

                memoryStream.Position = 0;
                bitmapDecoder.BeginInit();
                bitmapDecoder.StreamSource = memoryStream;
                bitmapDecoder.CacheOption = BitmapCacheOption.OnLoad;
                bitmapDecoder.EndInit();
            }

            return bitmapDecoder;
        }

        public static ImageSource ToImageSource(this Icon icon)
        {
            ImageSource imageSource = Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());

            return imageSource;
        }

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        public static BitmapSource GetBitmapSource(this Bitmap bitmap)
        {
            if (bitmap == null)
                return null;

            // GetHbitmap creates a GDI handle that the garbage collector does not release; the
            // finally deletes it even if the conversion throws, once WPF has copied the pixels.
            var hBitmap = bitmap.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero,
                    Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        public static bool HasParent<TParent>(DependencyObject o)
            where TParent : DependencyObject
        {
            if (o == null)
                return false;

            var parent = VisualTreeHelper.GetParent(o);

            if (parent == null)
                return false;

            // The starting element itself is not tested; only its ancestors are, from the nearest
            // up to the root.
            if (parent is TParent)
                return true;

            return HasParent<TParent>(parent);
        }

        public static bool IsParentOf(this DependencyObject parent, DependencyObject child)
        {
            if (child == null || parent == null)
                return false;

            DependencyObject realParent = VisualTreeHelper.GetParent(child);

            // Any ancestor matches, not only the direct parent; an element is never counted as its
            // own parent.
            while (realParent != parent && realParent != null)
                realParent = VisualTreeHelper.GetParent(realParent);

            return realParent == parent;
        }

        public static ScrollViewer GetScrollViewer(DependencyObject o)
        {
            if (o is ScrollViewer)
                return (ScrollViewer)o;

            // The search is depth-first in child order, so the first ScrollViewer found wins,
            // possibly o itself; null means none was found.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++)
            {
                var child = VisualTreeHelper.GetChild(o, i);
                var result = GetScrollViewer(child);

                if (result != null)
                    return result;
            }

            return null;
        }

        public static bool VerifyEventInside(this ItemsControl itemsControl, MouseButtonEventArgs eventArgs, object selectedItem)
        {
            var row = itemsControl.ItemContainerGenerator.ContainerFromItem(selectedItem);

            // An item without a generated container gives false. A source that is not a
            // DependencyObject also gives false, through the null check in IsParentOf.
            if (row == null)
                return false;

            return row.IsParentOf(eventArgs.OriginalSource as DependencyObject);
        }
    }
}
