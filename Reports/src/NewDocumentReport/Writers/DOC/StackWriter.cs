namespace Reports.NewDocumentReport.Writers.DOC
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using Aspose.Words;

    using Reports.NewDocumentReport.Elements;
    using Reports.NewDocumentReport.Elements.Collections;
    using Reports.NewDocumentReport.Elements.Content;
    using Reports.NewDocumentReport.Elements.Grids;
    using Reports.NewDocumentReport.Elements.Specialized;
    using Reports.NewDocumentReport.Elements.Strings;
    using Reports.NewDocumentReport.Elements.Tables;

    public class StackWriter : ElementWriter<Stack>
    {
        public override void Write(Stack element, Repo repo)
        {
            // An empty stack writes nothing, not even its bookmark.
            if (element.Count == 0)
            {
                return;
            }

            repo.PutBookmark(element.Id);

            repo.WriteTableBasedElement(element);
        }

    }
}
