/*
 * Writes a report element through a Repo, returning nothing, and exposes a TargetType.
 */
using Reports.NewDocumentReport.Elements;
using System;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public interface IElementWriter
    {
        void Write(IElement element, Repo repo);
        Type TargetType { get; }
    }
}
