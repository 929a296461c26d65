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

    public class WarningWriter : ElementWriter<Warning>
    {
        public override void Write(Warning element, Repo repo)
        {
            repo.PutBookmark(element.Id);

            // The content is wrapped in a light-blue border.
            repo.Write(new Border(Color.LightBlue, element.Content));
            // The builder then moves to the end of the document and breaks the paragraph, so that
            // following content starts below the border.
            repo.DocumentBuilder.MoveToDocumentEnd();
            repo.DocumentBuilder.InsertBreak(BreakType.ParagraphBreak);
        }
    }
}
