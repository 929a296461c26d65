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

    public class StrongWriter : ElementWriter<Strong>
    {
        private readonly string _hyperlink;

        #region Constructors

        public StrongWriter()
        {
        }

        public StrongWriter(string hyperlink)
        {
            _hyperlink = hyperlink;
        }

        #endregion

        public override void Write(Strong element, Repo repo)
        {
            // With no hyperlink, the plain writer is used, so the text is written without a link.
            StringWriter writer = !string.IsNullOrEmpty(_hyperlink) ? new StringWriter(_hyperlink) : new StringWriter();

            repo.PutBookmark(element.Id);

            writer.Write(element, repo);
        }
    }
}
