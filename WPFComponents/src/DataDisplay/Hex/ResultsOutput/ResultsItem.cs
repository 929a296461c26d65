using System;
using System.Drawing;

namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
    /// <summary>
    /// Plain data for one result: byte range, display text, source, and the highlight level and
    /// colours used when it is drawn in the hex view.
    /// </summary>
    internal class ResultsItem
    {
        public long Offset { get; set; }
        public long Length { get; set; }
        public string Value { get; set; }
        public object Source { get; set; }
        public Type ValueType { get; set; }
        public int HighlightLevel { get; set; }
        public Color HighlightTextColor { get; set; }
        public Color HighlightBgColor { get; set; }
        /// <summary>
        /// Carries the originating object through to the hex view region Tag so it can be
        /// recognised later.
        /// </summary>
        public object Tag { get; set; }
    }
}
