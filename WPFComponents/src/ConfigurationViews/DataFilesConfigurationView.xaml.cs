/*
 * Opens a modal data-signature dialog whenever its view model requests signature editing. The view
 * model is read from DataContext on Loaded, where the handler is attached, and the handler is
 * detached on Unloaded.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using DataFilesConfig.DataSignature;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ConfigurationViews
{
    public partial class DataFilesConfigurationView
    {
        private IDataFilesConfigurationViewModel _model;

        public DataFilesConfigurationView()
        {
            InitializeComponent();
            Loaded += DataFilesConfigurationViewLoaded;
            Unloaded += DataFilesConfigurationViewUnloaded;
        }

        private void DataFilesConfigurationViewUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            _model.EditDataSignaturesNotice -= EditDataSignaturesNotice;
        }

        private void DataFilesConfigurationViewLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The cast throws if DataContext doesn't implement IDataFilesConfigurationViewModel. A
            // DataContext change after loading isn't followed.
            _model = (IDataFilesConfigurationViewModel)DataContext;
            _model.EditDataSignaturesNotice += EditDataSignaturesNotice;
        }

        private void EditDataSignaturesNotice(object sender, NotificationEventArgs<ICollection<DataSignatureDescriptor>> e)
        {
            var ownSigns = e.Data;

            // The dialog view model gets the collection from the event. The dialog is owned by the
            // hosting window, and ShowDialog blocks until it closes.
            var vm = new DataSignaturesDialogViewModel(ownSigns);
            var view = new DataSignaturesDialog
                                   {
                                       Owner = System.Windows.Window.GetWindow(this),
                                       DataContext = vm
                                   };

            view.ShowDialog();
        }
    }
}
