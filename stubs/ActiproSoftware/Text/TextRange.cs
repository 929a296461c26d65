// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using System;

namespace ActiproSoftware.Text
{
    /// <summary>
    /// A run of offsets from StartOffset up to, not including, EndOffset.
    /// </summary>
    public struct TextRange
    {
        private readonly int _startOffset;
        private readonly int _endOffset;

        public TextRange(int startOffset, int endOffset)
        {
            _startOffset = Math.Min(startOffset, endOffset);
            _endOffset = Math.Max(startOffset, endOffset);
        }

        public int StartOffset
        {
            get { return _startOffset; }
        }

        public int EndOffset
        {
            get { return _endOffset; }
        }

        public int Length
        {
            get { return _endOffset - _startOffset; }
        }

        /// <summary>
        /// True for an offset inside the range; the end offset itself is outside, but an empty
        /// range contains its own offset.
        /// </summary>
        public bool Contains(int offset)
        {
            return offset >= _startOffset && (offset < _endOffset || (Length == 0 && offset == _startOffset));
        }

        /// <summary>
        /// True when the two ranges share an offset (an empty range counts when the other contains it).
        /// </summary>
        public bool OverlapsWith(TextRange range)
        {
            if (Length == 0)
                return range.Contains(_startOffset);
            if (range.Length == 0)
                return Contains(range._startOffset);
            return _startOffset < range._endOffset && range._startOffset < _endOffset;
        }

        public override string ToString()
        {
            return string.Format("{0}-{1}", _startOffset, _endOffset);
        }
    }
}
