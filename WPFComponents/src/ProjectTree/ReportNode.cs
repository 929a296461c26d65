using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Common.Resources;
using Data.Reporting;
using WPFComponents.ProjectTree.Reports;

namespace WPFComponents.ProjectTree
{
    /// <summary>
    /// Report node in report project.
    /// </summary>
    internal class ReportNode : ProjectNode
    {
        #region Properties

        /// <summary>
        /// Gets report info.
        /// </summary>
        public ReportInfo Info { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ReportNode class.
        /// </summary>
        /// <param name="info">The report info.</param>
        public ReportNode(ReportInfo info)
            : base( GetReportType(info), info.Name)
        {
            Info = info;
        }

        #endregion

        #region ProjectNode implementation

        /// <summary>
        /// Gets the type right according to extension.
        /// </summary>
        /// <param name="info">The report info.</param>
        /// <returns>Project node type.</returns>
        private static ProjectNodeType GetReportType(ReportInfo info)
        {
            // A switch on a null extension takes the default branch, so a missing extension gives
            // the plain Report type rather than throwing.
            switch (info.Extension)
            {
                case ".pdf":
                    return ProjectNodeType.ReportPdf;
                case ".xlsx":
                    return ProjectNodeType.ReportXls;
                default:
                    return ProjectNodeType.Report;
            }
        }

        /// <summary>
        /// On open performs open report.
        /// </summary>
        internal override void OnOpen()
        {
            // The base behaviour runs before the report-specific action, including for .ufdr
            // reports.
            base.OnOpen();
            // The .ufdr check lowercases the extension, so any casing opens the folder, while
            // GetReportType matches ".pdf" and ".xlsx" exactly and an uppercase extension falls
            // back to the generic report type.
            if (Info.Extension.ToLower() == ".ufdr")
            {
                OpenFolder();
                return;
            }
            ReportProgressService.OpenReport(Info.Path, false);
        }

        /// <summary>
        /// Modifies context menu.
        /// </summary>
        /// <param name="contextMenu">Context menu.</param>
        protected override void ModifyContextMenu(ContextMenu contextMenu)
        {
            // For .ufdr reports Open would only show the folder, which duplicates the folder item
            // added below, so that item is left out.
            if (Info.Extension.ToLower() != ".ufdr")
            {
                contextMenu.MenuItems.Add(ResourceService.GetString("GlobalOpen"),
                    (o, args) => OnOpen());
            }

            contextMenu.MenuItems.Add(ResourceService.GetString("PresentationProjectTreeOpenFolder"),
                (o, args) => OpenFolder());
        }

        private void OpenFolder()
        {
            try
            {
                // Passing a directory path to Process.Start opens it in the shell's file browser.
                Process.Start(Path.GetDirectoryName(Info.Path));
            }
            catch {}
        }

        #endregion
    }
}
