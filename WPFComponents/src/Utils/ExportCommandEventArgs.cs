/*
 * Event data naming the report format an export command should produce; the format can still be
 * changed after construction.
 */
using System;

namespace WPFComponents.Utils
{
    public class ExportCommandEventArgs : EventArgs
    {
        public ExportCommandEventArgs(ExportReportFormat format)
        {
            ReportFormat = format;
        }

        public ExportReportFormat ReportFormat { get; set; }
    }
}
