/*
 * Configures the typed-report export for PDF output.
 */
using Data;
using Helpers;
using Infrastructure;
using Logic;
using Logic.Services.ExternalUtilities;
using Logic.UI.MapUtils;
using Logic.Utils;
using Presentation.Resources;
using ReportBase;
using Size = System.Drawing.Size;

namespace Presentation.ExportCommands
{
    public class CreateTypedPdfReportCommand : CreateTypedReportCommand
    {
        /// <summary>
        /// Save-dialog filter string in "description|pattern" form.
        /// </summary>
        protected override string Filter
        {
            get { return "Pdf file (*.pdf)|*.pdf"; }
        }

        protected override string TypeName
        {
            get { return "pdfreport"; }
        }
    }
}
