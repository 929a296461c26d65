/*
 * Marks a piece of text as a badge by subclassing StringElement, with no added state or behavior.
 */
using System;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Elements {
    public class Badge : StringElement {
        public Badge(String content)
            : base(content) {
        }

    }
}
