/*
 * Picks an icon for a display name. It matches the name against the keys of the IconTypeResource
 * resource set and converts the matching GDI+ bitmap into a WPF BitmapSource. A name with no
 * matching key gets the report icon. A null name, a missing resource set or any exception yields
 * DependencyProperty.UnsetValue, so the binding falls back to its own default.
 */
using System;
using System.Windows;
using System.Windows.Data;          // Value converters (IValueConverter)
using System.Windows.Media;        // ImageSource
using System.Windows.Media.Imaging; //Imaging
using System.Windows.Interop; // Imaging.CreateBitmapSourceFromHBitmap()
using Services.Logger;
using System.Windows.Resources;
using WPFComponents.Utils;

namespace WPFComponents.WatchList.Utils
{
    public class PluralNameToImageSourceConverter : IValueConverter
    {
        public object Convert(object value,
          Type targetType,
          object parameter,
          System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(ImageSource))
                throw new InvalidOperationException("Target type must be " +
                   "System.Windows.Media.ImageSource");

            if (value == null)
                return DependencyProperty.UnsetValue;

            // Normalised for matching: lowercased with the current culture and stripped of spaces,
            // so "Error Log" becomes "errorlog".
            var filename = ((string)value).ToLower().Replace(" ", "");

            try
            {
                var rm = global::WPFComponents.WatchList.Resources.IconTypeResource.ResourceManager;

                // Requests the set for the current UI culture, loading it if needed and falling
                // back to parent cultures.
                var resourceSet = rm.GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true);
                if(resourceSet != null)
                {
                    BitmapSource bitmap = null;
                    foreach (System.Collections.DictionaryEntry entry in resourceSet)
                    {
                        string resourceKey = (string)entry.Key;

                        // A key matches when it occurs anywhere in the normalised name, so
                        // "errorlog" would match a key "log". The first match in the set's
                        // enumeration order wins.
                        if (filename.IndexOf(resourceKey) >= 0)
                        {
                            bitmap = ConvertGdiToWpf((global::System.Drawing.Bitmap)entry.Value);
                            break;
                        }
                    }

                    if(bitmap == null)
                    {
                        return ConvertGdiToWpf(global::WPFComponents.WatchList.Resources.IconTypeResource.report);
                    }
                    else
                    {
                        return bitmap;
                    }
                }
                else
                {
                    return DependencyProperty.UnsetValue;
                }
                
            }
            catch (Exception e)
            {
                // Also covers a resource value that is not a System.Drawing.Bitmap, since the cast
                // above then throws.
                ServiceLog.Error(e);
                return DependencyProperty.UnsetValue;
            }

        }

        public object ConvertBack(object value,
          Type targetType,
          object parameter,
          System.Globalization.CultureInfo culture)
        {
            // Don't need any conversion going back; this method won't ever be called.
            throw new NotSupportedException();
        }

        private static BitmapSource ConvertGdiToWpf(global::System.Drawing.Bitmap bm)
        {
            return bm.GetBitmapSource();
        }
    }
}
