/*
 * Report export command for Word documents that only supplies a file filter and a type name to the
 * typed report base.
 */
using Common.Services.Infrastructure;
using Localization.Service;
using Presentation.DataDisplay.TreeViewBase;
using Presentation.Resources;
using Presentation.Services.Export;
using ReportBase;
using TableExport.TableExport;
using TableExport.TableExport.ReportTemplates;

namespace Presentation.ExportCommands
{
    public class CreateTypedDocReportCommand : CreateTypedReportCommand
    {
        protected override string Filter
        {
            // The filter uses the description|pattern format and offers only .docx files.
            get { return "Docx file (*.docx)|*.docx"; }
        }

        protected override string TypeName
        {
            get { return "docreport"; }
        }
    }
}
