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
}
