/*
 * Tree node for a report file, built from a ReportInfo that supplies the name, path and extension.
 * The extension picks the icon, and the node always counts as openable. A double-click opens the
 * report through the report service, but .ufdr entries open their containing folder instead. The
 * context menu offers Open for non-.ufdr reports and Open Folder for every report.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Data.Reporting;
using Infrastructure.Data;
using Infrastructure.Interfaces.Tree;
using WPFComponents.Utils;
using WPFComponents.ViewModels;
using Presentation.ProjectTree.Reports;
using Common.Resources;

namespace Presentation.ViewModels.Tree
{
    public class ReportNode : BaseNode
    {
        public ReportNode(System.Guid projectId, ReportInfo data, BaseNode parent)
            : base(projectId, data, parent, data.Name)
        {
            Image = GetReportImage(data.Extension);
            // Set again after the base constructor has trimmed the name, so Title keeps the report
            // name untrimmed.
            Title = data.Name;
        }

        #region Properties

        private ReportInfo Info
        {
            get { return Data as ReportInfo; }
        }

        /// <summary>
        /// Gets a value indicating if the node can be opened (i.e. shows its contents on data area)
        /// </summary>
        public override bool CanBeOpened
        {
            get
            {
                return true;
            }
        }
        #endregion

        private static string GetReportImage(string reportExtension)
        {
            // The match is exact and case-sensitive, so ".PDF" gets the generic report icon.
            switch (reportExtension)
            {
                case ".pdf":
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/ReportPdf.png";
                case ".xlsx":
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/ReportXls.png";
                default:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/Report.png";
            }
        }



        #region Private Methods

        private void OpenReport()
        {
            if (Info.Extension.ToLower() == ".ufdr")
            {
                OpenFolder();
                return;
            }
            ReportProgressService.OpenReport(Info.Path);
        }

        private void OpenFolder()
        {
            try
            {
                // Starts the report's directory through the shell; any exception is caught and
                // ignored.
                Process.Start(Path.GetDirectoryName(Info.Path));
            }
            catch
            {}
        }


        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
            OpenReport();
        }

        protected override void ContextMenuIsOpening(MenuEventArgs args)
        {
            // Builds the menu directly instead of using the base RefreshMenuItems and MenuItems.
            if (Info.Extension.ToLower() != ".ufdr")
            {
                args.MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("GlobalOpen"), OpenReport, null));
            }
            args.MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeOpenFolder"), OpenFolder, null));
        }
        #endregion
    }
}
