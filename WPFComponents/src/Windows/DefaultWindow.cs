using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace WPFComponents.Windows
{
    /// <summary>
    /// A plain window with a title and an icon for a tool's view. IsOpen tells whether one is
    /// showing, so a tool is opened once at a time.
    /// </summary>
    public class DefaultWindow : Window
    {
        public DefaultWindow(string title, Uri iconUri)
        {
            Title = title;
            Icon = new BitmapImage(iconUri);
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public static bool IsOpen { get; private set; }

        protected override void OnSourceInitialized(EventArgs e)
        {
            IsOpen = true;
            base.OnSourceInitialized(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            IsOpen = false;
            base.OnClosed(e);
        }
    }
}
