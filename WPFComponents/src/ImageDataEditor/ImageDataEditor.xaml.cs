/*
 * An image picker that holds an ImageData in a two-way Value property and mirrors that value's
 * path into a notifying Path property. Changing Value from outside runs a callback that copies the
 * new value's path into Path, or replaces a null value with an empty ImageData. Choosing a file
 * sets Path and then a new Value, and the clear command sets an empty Value. HasValue is derived
 * from Path each time it is read.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Resources;
using Microsoft.Win32;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ImageDataEditor
{
    public partial class ImageDataEditor : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public ImageDataEditor()
        {
            InitializeComponent();
        }

        // Using a DependencyProperty as the backing store for Value.  This enables animation, styling,
        // binding, etc...

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(Helpers.Types.ImageData), typeof(ImageDataEditor), new FrameworkPropertyMetadata(
                new Helpers.Types.ImageData(),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnDefaultValueChanges
                )
            );
        
        /// <summary>
        /// The callback runs on every Value change. For a null value, assigning a new ImageData
        /// runs this callback again with that instance, which then syncs Path.
        /// </summary>
        private static void OnDefaultValueChanges(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var sen = sender as ImageDataEditor;
            if (sen == null) 
                return;

            var value = (Helpers.Types.ImageData) e.NewValue;
            if (value == null)
            {
                sen.Value = new Helpers.Types.ImageData();

                return;
            }

            sen.Path = value.Path;
        }
      
        public Helpers.Types.ImageData Value
        {
            get { return (Helpers.Types.ImageData)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Path
        {
            get { return _path; }
            set
            {
                // Skipping equal values avoids duplicate notifications, such as when
                // SelectImageInternal sets Path and the Value callback then assigns the same path
                // again.
                if (_path == value)
                {
                    return;
                }

                _path = value;
                // Setting Path raises both Path and HasValue.
                OnPropertyChanged("Path");
                OnPropertyChanged("HasValue");
            }
        }

        public bool HasValue
        {
            // File existence is checked on each read. If the file appears or disappears, no
            // notification is raised until Path changes.
            get { return !string.IsNullOrEmpty(Path) && File.Exists(Path); }
        }


        public ICommand ClearCommand
        {
            // Each read of the property returns a new command instance.
            get { return new ActionCommand(() => { Value = new Helpers.Types.ImageData(); }); }
        }

        public ICommand SelectImageCommand
        {
            get { return new ActionCommand(SelectImageInternal); }
        }

        /// <summary>
        /// Select image from FileOpenDialog and save it to Value property
        /// </summary>
        private void SelectImageInternal()
        {
            var dialog = new OpenFileDialog()
                             {
                                 Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG",
                                 Title = ResourceService.GetString("WPFComponentsImageDataEditorSelectImageFile"),
                                 Multiselect = false,
                                 RestoreDirectory = true
                             };
            var res = dialog.ShowDialog();
            // Returns when the dialog is cancelled or closed, that is, when the result is false or
            // null.
            if (!res.GetValueOrDefault() || !res.HasValue) return;

            // Path is set before Value, so the callback's later assignment of the same path is a
            // no-op.
            Path = dialog.FileName;
            Value = new Helpers.Types.ImageData { Path = Path };
        }


        /// <summary>
        /// Event invoked when a property changed
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Backing field for Path; it is written only through the Path setter, so every change
        /// raises notifications.
        /// </summary>
        private string _path;

        /// <summary>
        /// Raise PropertyChanged event 
        /// </summary>
        /// <param name="propName">Property name</param>
        public void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }

    }
}
