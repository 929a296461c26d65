/*
 * Builds a section heading element from the title text, an optional gray count, and an optional
 * element shown on the right. Every constructor chains to the six-argument one, which generates
 * the content first and then stores the settings and a derived target name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Data.Fields;

namespace Reports.NewDocumentReport.Elements.Specialized {
    public class Caption : ContentElement {
        public CaptionSize Size { get; set; }
        public string Title { get; set; }
        public int Counter { get; set; }
        public int BookmarkLevel { get; set; }
        public String TargetName { get; set; }
        public Boolean IsPageBreak { get; set; }

        /// <summary>
        /// Each value is also the font size given to the title and counter strings, so Big gives
        /// 14.
        /// </summary>
        public enum CaptionSize {
            SuperBig = 18,
            Big = 14,
            Small = 12,
            SuperSmall = 10
        }

        public Caption(String title, Int32 counter) : this(title, counter, null) { }
        public Caption(String title, Int32 counter = 0, CaptionSize size = CaptionSize.Big) : this(title, counter, null, size) { }
        public Caption(String title, Int32 counter, IElement sideElement) : this(title, counter, sideElement, CaptionSize.Big) { }
        public Caption(String title, Int32 counter, IElement sideElement, CaptionSize size) : this(title, counter, sideElement, size, 0, false) { }

        public Caption(String title, Int32 counter, IElement sideElement, CaptionSize size, Int32 bookmarkLevel, Boolean alternativeTitle = false) : base(GenerateContent(title, counter, sideElement, size, alternativeTitle)) {
            Size = size;
            Title = title;
            Counter = counter;
            BookmarkLevel = bookmarkLevel;
            // The title must not be null. It is lowercased and its spaces become underscores, so
            // "Call Logs" gives "call_logs".
            TargetName = String.Format("{0}", title.ToLower().Replace(" ", "_"));
        }

        private static IElement GenerateContent(String title, Int32 counter, IElement sideElement, CaptionSize size, Boolean alternativeTitle = false) {
            var stack = new Stack(Stack.OrientationType.Horizontal, new StringElement(title) { Size = (int)size });
            // The count is appended only when it is positive and alternativeTitle is false. A
            // counter of 3 adds " (3)" in gray, and a counter of 0 adds nothing.
            if (counter > 0 && !alternativeTitle) stack.Add(new StringElement(String.Format(" ({0})", counter), Color.Gray) { Size = (int)size });

            // With a side element, the heading becomes a two-column grid split half and half, with
            // the title left-aligned and the side element right-aligned. Without one, the
            // horizontal stack is itself the content.
            return (sideElement != null) ? new Grid(new ColumnDefs(.5, .5) { Aligns = new String[] { "L", "R" } }, new Row(stack, sideElement)) : stack;
        }
    }
}
