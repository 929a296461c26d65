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

    public class SmallWriter : ElementWriter<Small>
    {
        private readonly string _hyperlink;

        #region Constructors

        public SmallWriter()
        {
        }

        public SmallWriter(string hyperlink)
        {
            _hyperlink = hyperlink;
        }

        #endregion

        public override void Write(Small element, Repo repo)
        {
            // With no hyperlink, the plain writer is used, so the text is written without a link.
            StringWriter writer = !string.IsNullOrEmpty(_hyperlink) ? new StringWriter(_hyperlink) : new StringWriter();

            // The bookmark goes before the text so that a link to this Id lands at its start.
            repo.PutBookmark(element.Id);

            writer.Write(element, repo);
        }
    }
}
