/*
 * Code-behind for the window that hosts the multiple-report wizard. It binds a
 * MultipleReportWizardVM to the wizard control and closes when the view model raises RequestClose,
 * keeping the ProcessReport flag in Result. Callers read Result and GetResultReport after the
 * window closes and then call Dispose.
 */
using WPFComponents.Reports.MultipleReportWindow.ViewModels;

namespace WPFComponents.Reports.MultipleReportWindow
{
    /// <summary>
    /// Interaction logic for MultpleReportWindow.xaml
    /// </summary>
    public partial class MultipleReportWindow : System.IDisposable
    {
        private MultipleReportWizardVM _viewModel = new MultipleReportWizardVM();

        public MultipleReportWindow()
        {
            InitializeComponent();
            _viewModel = new MultipleReportWizardVM();
            _viewModel.RequestClose += OnRequestClose;
            wizard.DataContext = _viewModel;
        }


        /// <summary>
        /// Passes the call to the view model, so it reflects whatever the wizard pages have set.
        /// </summary>
        public ReportBase.MultipleReport GetResultReport()
        {
            return _viewModel.GetResultReport();
        }

        public bool Result { get; private set; }

        private void OnRequestClose(object sender, MultipleReportWizardVM.WindowResultArgs e)
        {
            Result = e.ProcessReport;
            Close();
        }

        /// <summary>
        /// Unhooks the close handler before disposing the view model.
        /// </summary>
        public void Dispose()
        {
            _viewModel.RequestClose -= OnRequestClose;
            _viewModel.Dispose();
        }
    }
}
