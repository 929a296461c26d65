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

    public class TruncatedStringWriter : ElementWriter<TruncatedStringElement>
    {
        public override void Write(TruncatedStringElement element, Repo repo)
        {
            // The bookmark is placed even when the content is not a TruncatedCollection and
            // nothing else follows.
            repo.PutBookmark(element.Id);

            var content = element.Content as TruncatedCollection;

            if (content == null)
            {
                return;
            }

            repo.DocumentBuilder.Font.Italic = element.Style == FontStyle.Italic;
            // A size of zero falls back to 8 points; any other size is scaled to 80%, e.g. 10
            // gives 8.
            repo.DocumentBuilder.Font.Size = element.Size == 0 ? 8 : element.Size * 0.8;
            repo.DocumentBuilder.Font.Bold = element.Style == FontStyle.Bold;
            repo.DocumentBuilder.Font.Color = element.Color;

            foreach (IElement o in content.GetItems())
            {
                repo.Write(o);
            }
          
            // The truncation notice goes on its own line in 7-point bold italic to set it apart
            // from the items.
            if (content.WasTruncated)
            {
                repo.DocumentBuilder.Writeln();
                repo.DocumentBuilder.Font.Italic = true;
                repo.DocumentBuilder.Font.Bold = true;
                repo.DocumentBuilder.Font.Size = 7;

                repo.DocumentBuilder.Write(Common.Resources.ResourceService.GetString("ReportsDocumentReportDocumentReportItemTruncated"));
            }


        }
    }
}
