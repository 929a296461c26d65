/*
 * Shows one generated report as a leaf in the project tree, with an icon picked from the report's
 * file extension. Double-click and the "Open" menu item both go through OpenReport. That method
 * sends a ".ufdr" report to OpenFolder, which opens the containing directory, and hands any other
 * report to ReportProgressService.
 */
using System.Windows;
using System.Windows.Input;
using Common.Resources;
using Data.Reporting;
using Infrastructure.Interfaces.Tree;
using Logic.Services.Project;
using WPFComponents.ProjectTree.Reports;
using System.IO;

namespace WPFComponents.ViewModels.Tree {

    public class ReportNode : BaseNode
    {
        public ReportNode(System.Guid projectId, ReportInfo data, BaseNode parent)
            : base(projectId, data, parent, data.Name)
        {
            // The icon switch matches the extension case-sensitively, so ".PDF" gets the generic
            // icon.
            Image = GetReportImage(data.Extension);
            Title = data.Name;
        }

        private ReportInfo Info
        {
            // Data is cast with "as", so this is null if the node was built over some other type.
            get { return Data as ReportInfo; }
        }

        public override bool CanBeOpened
        {
            get { return true; }
        }

        #region Private methods

        private static string GetReportImage(string reportExtension)
        {
            switch (reportExtension)
            {
                case ".pdf":
                    return @"pack://application:,,,/WPFComponents;component/Resources/Images/Tree/ReportPdf.png";
                case ".xlsx":
                    return @"pack://application:,,,/WPFComponents;component/Resources/Images/Tree/ReportXls.png";
                default:
                    return @"pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Report.png";
            }
        }

        private void OpenReport()
        {
            // The comparison lowercases first, so ".UFDR" is also routed to the folder.
            if(Info.Extension.ToLower() == ".ufdr")
            {
                OpenFolder();
                return;
            }

            ReportProgressService.OpenReport(Info.Path, false);
        }

        private void OpenFolder()
        {
            try
            {
                // Process.Start on a directory path opens it in the shell. Any failure, such as a
                // missing folder, is swallowed and nothing is shown.
                System.Diagnostics.Process.Start(Path.GetDirectoryName(Info.Path));
            }
            catch
            {
                // Ignore all errors here
            }
        }
        #endregion

        #region Overrides
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from being processed further once the report is
            // opened.
            e.Handled = true;
            OpenReport();
        }

        protected override void OnRefreshMenuItems()
        {
            // "Open" is left out for ".ufdr" reports, because OpenReport would only open the
            // folder, which the next item already does.
            if (Info.Extension.ToLower() != ".ufdr")
                MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("GlobalOpen"), OpenReport));
            MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeOpenFolder"),OpenFolder));
        }
        #endregion
    }
}
