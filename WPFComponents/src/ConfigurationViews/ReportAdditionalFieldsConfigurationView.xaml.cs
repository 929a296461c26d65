/*
 * Hosts the additional-fields configuration editor and turns the view model's notification events
 * into dialogs. On load, the DataContext is taken as the view model and both events are
 * subscribed. On unload, the handlers are removed, so they stay attached only while the control is
 * loaded. Editing a field opens a modal options window owned by the containing window. A
 * restore-defaults request shows a yes/no warning, and the answer goes back through the event
 * arguments.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Resources;
using ReportBase;
using WPFComponents.Reports;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ConfigurationViews
{
    /// <summary>
    /// Interaction logic for ReportAdditionalFieldsConfigurationView.xaml
    /// </summary>
    public partial class ReportAdditionalFieldsConfigurationView : UserControl
    {
        private IReportAdditionalFieldsConfigurationViewModel _model;
        public ReportAdditionalFieldsConfigurationView()
        {
            InitializeComponent();
            Loaded += ReportAdditionalFieldsConfigurationViewLoaded;
            Unloaded += ReportAdditionalFieldsConfigurationViewUnloaded;
        }

        private void ReportAdditionalFieldsConfigurationViewUnloaded(object sender, RoutedEventArgs e)
        {
            _model.EditAdditionalFieldItemNotice -= EditAdditionalFieldItemNotice;
            _model.ShowRestoreMessageBox -= ShowRestoreMessageBoxNotice;
        }

        private void ReportAdditionalFieldsConfigurationViewLoaded(object sender, RoutedEventArgs e)
        {
            // The cast throws if the DataContext is not an
            // IReportAdditionalFieldsConfigurationViewModel. The reference is kept so the unload
            // handler detaches from the same instance it subscribed to.
            _model = (IReportAdditionalFieldsConfigurationViewModel)DataContext;
            _model.EditAdditionalFieldItemNotice += EditAdditionalFieldItemNotice;
            _model.ShowRestoreMessageBox += ShowRestoreMessageBoxNotice;
        }

        private void EditAdditionalFieldItemNotice(object sender, NotificationEventArgs<AdditionalFieldItem> e)
        {
            var field = e.Data;

            // Setting Owner ties the editor to the window containing this control. ShowDialog
            // blocks until the editor closes.
            var editor = new AdditionalFieldOptionsEditorWindow(field) { Owner = Window.GetWindow(this) };
            editor.ShowDialog();
        }

        private static void ShowRestoreMessageBoxNotice(object sender, IncomingNotificationEventArgs<bool> e)
        {
            var result = MessageBox.Show(ResourceService.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRestoreDefaultsTitle"),
            ResourceService.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRestoreDefaults"),
            MessageBoxButton.YesNo, MessageBoxImage.Warning);
            // The view model receives true only when the user picks Yes; No gives false.
            e.Completed(result == MessageBoxResult.Yes);
        }
    }
}
