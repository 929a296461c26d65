/*
 * Wraps a content object that raises change notifications and presents it with display text and
 * icons. Setting Content moves the subscription from the old object to the new one. After that,
 * any change on the content is re-raised from this wrapper as a change to every property. Icon
 * getters turn GDI+ bitmaps into WPF image sources, freeing the native handle each time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Common.Resources;
using Data.ViewModels;
using Utils.Types;
using ViewModels.Resources;

namespace ViewModels
{
    public abstract class AbstractViewModel<T> : IViewModel<T>
        where T : class, INotifyPropertyChanged
    {
        private T _content;

        public AbstractViewModel(T content)
        {
            Content = content;
        }

        /// <summary>
        /// Uses the runtime type of the content, so a subclass instance reports its own type name
        /// rather than T.
        /// </summary>
        public virtual string Name
        {
            get { return _content.GetType().Name; }
        }

        /// <summary>
        /// Fills the localized format string with the name of T, not the runtime type of the
        /// content.
        /// </summary>
        public virtual string PluralName 
        {
            get 
            { 
                string resourceString = ResourceService.GetString("ViewModelsAbstractViewModelPluralName");
                return string.Format(resourceString, typeof(T).Name);
            }
        }

        public virtual Bitmap Icon
        {
            get { return Icons.model_16; }
        }

        public virtual Bitmap ClassIcon
        {
            get { return Icons.model_32; }
        }

        public virtual Bitmap SmallClassIcon
        {
            // Falls back to the small default icon when an override of Icon returns null.
            get { return Icon ?? Icons.model_16; }
        }

        public virtual string Title
        {
            get { return _content.ToString(); }
        }

        public virtual string ShortTitle
        {
            get { return Title; }
        }

        public virtual string Subtitle 
        {
            get { return ""; }
        }

        /// <summary>
        /// Converts again on every read, so each access produces a new BitmapSource.
        /// </summary>
        public BitmapSource IconSource
        {
            get { return GetBitmapSource(Icon); }
        }

        public BitmapSource ClassIconSource
        {
            get { return GetBitmapSource(ClassIcon); }
        }

        /// <summary>
        /// A null bitmap yields an empty source instead of a failure.
        /// </summary>
        private BitmapSource GetBitmapSource(Bitmap bitmap)
        {
            if (bitmap == null) { return Utilities.GetEmptySource(); }

            // GetHbitmap allocates a GDI object that the caller owns.
            // CreateBitmapSourceFromHBitmap copies the pixels, so the handle can be deleted in the
            // finally block whether or not the conversion succeeds.
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, 
                                                             IntPtr.Zero, 
                                                             System.Windows.Int32Rect.Empty, 
                                                             BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                AbstractViewModelGdi.DeleteObject(hBitmap);
            }
        }

        #region IViewModel

        object IViewModel.Content
        {
            get { return Content; }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void Unregister()
        {
            if (_content != null)
            {
                _content.PropertyChanged -= OnContentChanged;
            }
        }

        private void OnContentChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name tells WPF bindings that all properties may have changed,
            // since Title and Subtitle can depend on any content field.
            OnPropertyChanged("");
        }

        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion

        public T Content
        {
            get { return _content; }
            // Unregister must run before the field is replaced, otherwise the old content would
            // keep calling this wrapper.
            set
            {
                Unregister();
                _content = value;
                Register();
            }
        }

        private void Register()
        {
            if (_content != null)
            {
                _content.PropertyChanged += OnContentChanged;
            }
        }
    }

    internal static class AbstractViewModelGdi
    {
        [DllImport("gdi32.dll")]
        internal static extern bool DeleteObject(IntPtr hObject);
    }
}
