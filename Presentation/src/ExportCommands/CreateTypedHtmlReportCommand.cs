namespace Presentation.ExportCommands
{
    /// <summary>
    /// Export handler for Html reports
    /// </summary>
    public class CreateTypedHtmlReportCommand : CreateTypedReportCommand
    {
        /// <summary>
        /// Export file filter
        /// </summary>
        protected override string Filter
        {
            // The text before the bar is shown in the save dialog and the pattern after it limits
            // the listed files to the .html extension.
            get { return "HTML file (*.html)|*.html"; }
        }

        /// <summary>
        /// Export file type, i.e. HTML
        /// </summary>
        protected override string TypeName
        {
            // This key selects the report type that the base command creates.
            get { return "htmlreport"; }
        }
    }
}
