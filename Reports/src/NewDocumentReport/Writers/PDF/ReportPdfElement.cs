/*
 * Carries one iTextSharp element produced by a writer, together with its layout and bookmark data:
 * title, parent and composite widths, direction flag, destination, page number and bookmark level.
 * The bookmark constructors chain into the five-argument one, which defaults the widths to 0 and
 * IsRightLeft to false.
 */
using iTextSharp.text;

namespace Reports.NewDocumentReport.Writers.PDF {
    public class ReportPdfElement {
        public ReportPdfElement()
        {
        }

        /// <summary>
        /// Leaves the title empty and the widths at zero.
        /// </summary>
        public ReportPdfElement(IElement element)
        {
            _element = element;
        }

        public ReportPdfElement(IElement element, string bookmarkTitle) : this(element, bookmarkTitle, 0, 0)
        {
        }

        public ReportPdfElement(IElement element, string bookmarkTitle, float parentWidth) : this(element, bookmarkTitle, parentWidth, 0)
        {
        }

        public ReportPdfElement(IElement element, string bookmarkTitle, float parentWidth, float compositeWidth) : this(element, bookmarkTitle, parentWidth, compositeWidth, false)
        {
        }

        public ReportPdfElement(IElement element, string bookmarkTitle, float parentWidth, float compositeWidth, bool isRightLeft)
        {
            _element = element;
            _title = bookmarkTitle;
            ParentWidth = parentWidth;
            CompositeWidth = compositeWidth;
            IsRightLeft = isRightLeft;
        }

        private IElement _element;
        private readonly string _title = "";

        public IElement Element
        {
            get
            {
                return _element;
            }
        }

        /// <summary>
        /// Drops the reference to the iText element; Repo.FlushToDocument calls this after adding
        /// the element, and Element returns null from then on.
        /// </summary>
        public void DisposeElement()
        {
            _element = null;
        }

        public string BookmarkTitle
        {
            get
            {
                return _title;
            }
        }
        public bool IsNestedBookmark { get; set; }
        public bool IsParentCategory { get; set; }
        public float ParentWidth { get; set; }
        public float CompositeWidth { get; set; }
        public string LocalDestination { get; set; }
        public int PageNumber { get; set; }
        public bool IsRightLeft { get; set; }
        public bool AddSpaceBefore { get; set; }
        public int BookmarkLevel { get; set; }
    }
}
