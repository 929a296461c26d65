/*
 * A user control that lets the user pick a default report folder with a folder browser and exposes
 * the choice as a two-way-bindable DefaultReportPathData Value. Changes to Value reach the Path
 * property through the change callback, and Path raises change notices for bindings. A confirmed
 * browse sets Path and then replaces Value with a new object, so the binding source gets a fresh
 * instance.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Resources;
using Helpers.Types;
using WPFComponents.Utils.MVVM;
using DialogResult = System.Windows.Forms.DialogResult;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace WPFComponents.Utils.Configuration
{
    public partial class DefaultReportPathDataEditor : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for Path, kept equal to Value.Path by the change callback and by browsing.
        /// </summary>
        private string _path;

        public DefaultReportPathDataEditor()
        {
            InitializeComponent();
        }

        #region Value

        public DefaultReportPathData Value
        {
            get { return (DefaultReportPathData)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(DefaultReportPathData), typeof(DefaultReportPathDataEditor), new FrameworkPropertyMetadata(new DefaultReportPathData(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDefaultValueChanges));

        /// <summary>
        /// A null Value is replaced with an empty instance, which re-enters this callback and
        /// copies that instance's Path; otherwise Path is copied from the new value.
        /// </summary>
        private static void OnDefaultValueChanges(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var outerControl = sender as DefaultReportPathDataEditor;
            if (outerControl == null)
            {
                return;
            }

            var dataValue = (DefaultReportPathData)e.NewValue;
            if (dataValue == null)
            {
                outerControl.Value = new DefaultReportPathData();
                return;
            }

            outerControl.Path = dataValue.Path;
        }

        #endregion

        public string Path
        {
            get { return _path; }
            set
            {
                // Equal values return early, so when a browse assigns Value, the callback's
                // re-assignment of the same path raises no duplicate notices.
                if (_path == value)
                {
                    return;
                }

                _path = value;
                OnPropertyChanged("Path");
                OnPropertyChanged("HasValue");
            }
        }

        public ICommand BrowseCommand
        {
            // A new command is built on each read, and it can always execute.
            get { return new ActionCommand(BrowseInternal, () => true); }
        }

        private void BrowseInternal()
        {
            var dialog = new FolderBrowserDialog
            {
                ShowNewFolderButton = true,
                Description = ResourceService.GetString("WPFComponentsReportsReportWindowFolderSelection"),
                SelectedPath = string.IsNullOrEmpty(Path) ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).ToString() : Path
            };
            // On cancel, neither Path nor Value changes.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Path = dialog.SelectedPath;
                Value = new DefaultReportPathData { Path = Path };
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion
    }
}
