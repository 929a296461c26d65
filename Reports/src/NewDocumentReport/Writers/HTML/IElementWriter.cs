/*
 * Turns a report element into an XElement using a Repo, and exposes a TargetType.
 */
using Reports.NewDocumentReport.Elements;
using System;
using System.Xml.Linq;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public interface IElementWriter
    {
        XElement Get(IElement element, Repo repo);
        Type TargetType { get; }
    }
}
