/*
 * Wraps content with a link to a target inside the document. The target may be null, and PdfTarget
 * stays null unless assigned separately.
 */
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Elements {
    public class InternalReference : ContentElement {
        public string Target { get; set; }
        public string PdfTarget { get; set; }
        public InternalReference(IElement content)
            : this(content, null) {
        }
        public InternalReference(IElement content, string target)
            : base(content) {
            Target = target;
        }
    }
}
