using Common.Resources;
using Services.Messages;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.ProjectTree.Reports;
using WPFComponents.Reports.MultipleReportWindow;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Opens the report wizard and, when it is confirmed, writes the chosen reports with progress.
    /// </summary>
    class CreateReportCommandTrigger : BaseProjectCountCommandTrigger
    {
        public override bool CanExecute(object parameter)
        {
            return base.CanExecute(parameter) && !ReportProgressService.IsRunningReport;
        }

        public override void Execute(object parameter)
        {
            OpenReportWindow();
        }

        /// <summary>
        /// One report run at a time: while one is written the wizard does not open.
        /// </summary>
        public static void OpenReportWindow()
        {
            if (ReportProgressService.IsRunningReport)
            {
                MessageService.Show(ResourceService.GetString("PresentationReportsReportServiceGeneratingReport"), ResourceService.GetString("GlobalInfo"), MessageInput.Ok, MessageType.Information);
                return;
            }

            using (var window = WorkspaceManager.CreateWindow<MultipleReportWindow>())
            {
                window.ShowDialog();
                if (!window.Result)
                {
                    return;
                }

                var report = window.GetResultReport();
                if (report != null)
                {
                    ReportProgressService.RunReport(report);
                }
            }
        }
    }
}
