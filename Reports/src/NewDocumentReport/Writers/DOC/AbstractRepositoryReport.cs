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

    /// <summary>The report doc element factory.</summary>
    public class ReportDocElement
    {
        #region Constructors

        public ReportDocElement()
        {
        }

        public ReportDocElement(IEnumerable<CompositeNode> elements)
        {
            _elements = elements;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Null after the parameterless constructor or after DisposeElement, so callers of Elements
        /// must handle null.
        /// </summary>
        private IEnumerable<CompositeNode> _elements;

        #endregion

        #region Properties

        /// <summary>The elements.</summary>
        public IEnumerable<CompositeNode> Elements
        {
            get
            {
                return this._elements;
            }
        }

        /// <summary>The dispose element charts.</summary>
        public void DisposeElement()
        {
            // Only drops the reference; Elements returns null from here on.
            this._elements = null;
        }

        public string BookmarkName { get; set; }

        public string Hyperlink { get; set; }

        public bool IsBookmarked { get; set; }

        #endregion

    }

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
