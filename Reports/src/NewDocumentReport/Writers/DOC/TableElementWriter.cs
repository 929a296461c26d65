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

    public class TableElementWriter : ElementWriter<TableElement>
    {
        public override void Write(TableElement element, Repo repo)
        {
            if (!element.Any())
            {
                return;
            }

            // A canceled report skips the table entirely.
            if (repo.Report.Canceled)
            {
                return;
            }

            // Tables marked as split get no bookmark here.
            if (!element.IsSplittedTable)
            {
                repo.PutBookmark(element.Id);
            }

            repo.WriteTableBasedElement(element);
        }
    }
}
