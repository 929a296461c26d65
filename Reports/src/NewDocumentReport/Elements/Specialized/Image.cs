/*
 * Describes a bitmap placed in the document with an id, a width, a height and a background color
 * that starts transparent. It implements IElement directly instead of wrapping other content, so
 * its Content is the bitmap itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Content;
using System.Collections;
using Data.Fields;

namespace Reports.NewDocumentReport.Elements.Specialized {
    public class Image : IElement {
        public Bitmap Source { get; set; }
        public String Id { get; set; }
        public Int32 Width { get; set; }
        public Int32 Height { get; set; }
        public Color BackgroundColor { get; set; }

        public Image(Bitmap source, String id, Int32 width, Int32 height) {
            Source = source;
            Id = id;
            Width = width;
            Height = height;
            BackgroundColor = Color.Transparent;
        }

        #region IElement Members
        public Object Content {
            get { return Source; }
        }
        public int PageIndex {
            get;
            set;
        }
        public string PageName {
            get;
            set;
        }

        public int Tabbing
        {
            get;
            set;
        }

        /// <summary>
        /// Returns null rather than an empty set, so any code that reads or adds to this set must
        /// check for null first.
        /// </summary>
        public HashSet<IField> RelatedFields {
            get { return null; }
        }

        /// <summary>
        /// Yields nothing, so collecting related fields from an image, as PairGrid does, gives an
        /// empty sequence.
        /// </summary>
        public IEnumerable<IField> GetAllRelatedFields() {
            yield break;
        }
        #endregion

    }
}
