/*
 * Turns a report element into a ReportPdfElement, given a Repo and the parent's width, and exposes
 * a TargetType.
 */
using System;
using Reports.NewDocumentReport.Elements;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public interface IElementWriter
    {
        ReportPdfElement Get(IElement element, Repo repo, float parentWidth);
        Type TargetType { get; }
    }
}
