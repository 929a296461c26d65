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

    public class TwoLinesTimeStampElementWriter : ElementWriter<TwoLinesTimeStampElement>
    {
        public override void Write(TwoLinesTimeStampElement element, Repo repo)
        {
            if (element == null)
            {
                return;
            }

            // With both parts present, date and time are stacked vertically. With one part, only
            // that part is written. With neither, nothing is written.
            if (!string.IsNullOrWhiteSpace(element.DateString) &&
                !string.IsNullOrWhiteSpace(element.TimeString))
            {
                var stack = new Stack(new IElement[] 
                {
                    new StringElement(element.DateString, element.Color),
                    new StringElement(element.TimeString, element.Color)
                });

                stack.Orientation = Stack.OrientationType.Vertical;

                IElement item = stack;

                repo.Write(item);

                return;
            }

            var time = !string.IsNullOrWhiteSpace(element.DateString) ? element.DateString : element.TimeString;

            if (string.IsNullOrWhiteSpace(time))
            {
                return;
            }

            repo.Write(new StringElement(time, element.Color));
        }
    }
}
