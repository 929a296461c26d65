using System.Windows;

namespace Presentation.ExportCommands
{
    public class CreateTypedXmlReportCommand : CreateTypedReportCommand
    {
        protected override string Filter
        {
            get { return "Xml file (*.xml)|*.xml"; }
        }

        protected override string TypeName
        {
            get { return "xmlreport"; }
        }
    }
}
