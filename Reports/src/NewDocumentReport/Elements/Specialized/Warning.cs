/*
 * Marks content as a warning by placing the warning icon to its left. Content that is already an
 * IconElement is used as it is, so no second icon is added.
 */
using System;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Content;

namespace Reports.NewDocumentReport.Elements.Specialized {
    public class Warning : ContentElement {
        public Warning(IElement content) : base(content is IconElement ? content : GetContent(content)) {
        }

        public Warning(String warning) : this(new StringElement(warning)) { }

        private static IElement GetContent(IElement content) {
            return new IconElement(content, "warning-icon", IconElement.PositionType.Left);
        }
    }
}
