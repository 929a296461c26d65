/*
 * Plain data for one result: the span it covers by offset and length, its text value and type, its
 * source object, highlight settings and a free tag.
 */
using System;
using System.Drawing;

namespace Presentation.DataDisplay.Hex.ResultsOutput
{
    internal class ResultsItem
    {
        public long Offset { get; set; }
        public long Length { get; set; }
        public string Value { get; set; }
        public Object Source { get; set; }
        public Type ValueType { get; set; }
        public int HighlightLevel { get; set; }
        public Color HighlightTextColor { get; set; }
        public Color HighlightBgColor { get; set; }
        public object Tag { get; set; }
    }
}
