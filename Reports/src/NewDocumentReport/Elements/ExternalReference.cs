/*
 * Wraps another element with a link target. Each shorter constructor chains to the four-argument
 * one, which fills a missing url with null, the file-link flag with false, and the absolute path
 * with the url itself.
 */
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Elements {

    public class ExternalReference : ContentElement {
        public string Url { get; set; }

        public bool IsFileLink { get; set; }

        public string AbsolutePath { get; set; }

        public ExternalReference(IElement content)
            : this(content, null) {
        }

        public ExternalReference(IElement content, string url)
            : this(content, url, false) {
        }

        /// <summary>
        /// The url is passed as both Url and AbsolutePath, so both hold the same string until one
        /// is reassigned.
        /// </summary>
        public ExternalReference(IElement content, string url, bool isFileLink)
            : this(content, url, url, isFileLink) { }

        public ExternalReference(IElement content, string url, string absolutePath, bool isFileLink) :
            base(content) {
            Url = url;
            IsFileLink = isFileLink;
            AbsolutePath = absolutePath;
        } 
    }
}
