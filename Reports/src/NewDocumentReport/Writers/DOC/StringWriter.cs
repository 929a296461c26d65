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

    public class StringWriter : ElementWriter<StringElement>
    {
        private readonly string _hyperlink;

        private readonly bool _isBookmark;

        #region Constructors

        public StringWriter()
        {
        }

        public StringWriter(string hyperlink)
        {
            // A bookmark target has every '#' stripped, so "#summary" becomes the bookmark name
            // "summary". Other links are kept as given.
            _isBookmark = DocContentUtils.IsBookmarkName(hyperlink);

            _hyperlink = _isBookmark && !string.IsNullOrEmpty(hyperlink) ? hyperlink.Replace("#", string.Empty) : hyperlink;
        }

        #endregion

        public override void Write(StringElement element, Repo repo)
        {
            string content = element.Content;

            // Null or empty content writes nothing, not even the bookmark.
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            repo.PutBookmark(element.Id);

            var fonts = repo.DocumentBuilder.Font;

            // Bidi is switched per string, and SizeBi copies Size, so right-to-left runs get the
            // same size as left-to-right ones.
            fonts.Bidi = repo.IsRTL(content);

            // The builder's font carries over between writes, so every branch sets all three
            // attributes. Otherwise one element's style would leak into the next. A combined style
            // such as Bold|Italic matches no case and is written plain.
            switch (element.Style)
            {
                case FontStyle.Italic:
                    fonts.Italic = true;
                    fonts.Underline = Underline.None;
                    fonts.Bold = false;
                    break;
                case FontStyle.Underline:
                    fonts.Italic = false;
                    fonts.Underline = Underline.Single;
                    fonts.Bold = false;
                    break;
                case FontStyle.Bold:
                    fonts.Italic = false;
                    fonts.Underline = Underline.None;
                    fonts.Bold = true;
                    break;
                default:
                    fonts.Italic = false;
                    fonts.Underline = Underline.None;
                    fonts.Bold = false;
                    break;
            }

            fonts.Color = element.Color;
            // Word output uses 80% of the element size; e.g. 10 becomes 8 points.
            fonts.Size = element.Size * 0.8;
            fonts.SizeBi = fonts.Size;

            // Link styling overrides the element's color and underline. A bookmark link is steel
            // blue with no underline, and any other link is blue and underlined.
            if (!string.IsNullOrEmpty(_hyperlink))
            {
                fonts.Color = _isBookmark ? Color.SteelBlue : Color.Blue;
                fonts.Underline = _isBookmark ? Underline.None : Underline.Single;

                // The last argument tells Aspose.Words whether the target is a bookmark name or a
                // URL.
                repo.DocumentBuilder.InsertHyperlink(content, _hyperlink, _isBookmark);
            }
            else
            {
                repo.DocumentBuilder.Write(content);
            }
        }
    }
}
