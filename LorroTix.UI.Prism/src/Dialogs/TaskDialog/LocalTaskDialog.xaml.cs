using System;
using System.ComponentModel;
using System.Windows;
using LorroTix.UI.Prism.Dialogs.TaskDialog;

namespace LorroTix.UI.Dialogs.TaskDialog
{
    /// <summary>
    /// Interaction logic for LocalTaskDialog.xaml
    /// </summary>
    public partial class LocalTaskDialog
    {
        /// <summary>
        /// Internal, so only this assembly can create the local window.
        /// </summary>
        internal LocalTaskDialog()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldModel = e.OldValue as LocalTaskDialogViewModel;
            if (oldModel != null)
            {
                oldModel.PropertyChanged -= OnViewModelPropertyChanged;
            }

            var newModel = e.NewValue as LocalTaskDialogViewModel;
            if (newModel != null)
            {
                newModel.PropertyChanged += OnViewModelPropertyChanged;
            }
        }

        /// <summary>
        /// The view model's DialogResult closes the shown window with that result. A button pressed
        /// by the callback's timer arrives off the UI thread and is passed to it.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "DialogResult")
            {
                return;
            }
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => OnViewModelPropertyChanged(sender, e)));
                return;
            }

            var result = ((LocalTaskDialogViewModel)sender).DialogResult;
            if (result.HasValue && IsVisible)
            {
                DialogResult = result;
            }
        }
    }
}
