/*
 * Contract for producing a sequence of report elements from a structure document report.
 */
using ReportBase;
using Reports.NewDocumentReport.Elements;
using System.Collections.Generic;

namespace Reports.NewDocumentReport.Structure
{
    interface IGenerator
    {
        IEnumerable<IElement> Generate(StructureDocumentReport documentReport);
    }
}
