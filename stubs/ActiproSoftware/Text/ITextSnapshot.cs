// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using System;
using System.Collections.Generic;

namespace ActiproSoftware.Text
{
    /// <summary>
    /// The text of a document at one moment; a change to the document makes a new snapshot.
    /// </summary>
    public interface ITextSnapshot
    {
        string Text { get; }

        int Length { get; }

        /// <summary>The range of the whole text.</summary>
        TextRange TextRange { get; }

        string GetSubstring(TextRange textRange);

        string GetSubstring(TextRange textRange, LineTerminator lineTerminator);

        ITextSnapshotReader GetReader(int offset);

        int PositionToOffset(TextPosition position);

        TextPosition OffsetToPosition(int offset);
    }

    internal sealed class TextSnapshot : ITextSnapshot
    {
        private readonly string _text;
        private List<int> _lineStarts;

        public TextSnapshot(string text)
        {
            _text = text;
        }

        public string Text
        {
            get { return _text; }
        }

        public int Length
        {
            get { return _text.Length; }
        }

        public TextRange TextRange
        {
            get { return new TextRange(0, _text.Length); }
        }

        public string GetSubstring(TextRange textRange)
        {
            int start = Clamp(textRange.StartOffset);
            int end = Clamp(textRange.EndOffset);
            return _text.Substring(start, end - start);
        }

        public string GetSubstring(TextRange textRange, LineTerminator lineTerminator)
        {
            string text = GetSubstring(textRange);
            return lineTerminator == LineTerminator.CarriageReturnNewline ? text.Replace("\n", "\r\n") : text;
        }

        public ITextSnapshotReader GetReader(int offset)
        {
            return new TextSnapshotReader(_text, Clamp(offset));
        }

        /// <summary>
        /// A line past the last is the last; a character past the line's end is the line's end.
        /// </summary>
        public int PositionToOffset(TextPosition position)
        {
            var starts = LineStarts;
            int line = Math.Max(0, Math.Min(position.Line, starts.Count - 1));
            int lineStart = starts[line];
            int lineEnd = line + 1 < starts.Count ? starts[line + 1] - 1 : _text.Length;
            return Math.Min(lineStart + Math.Max(0, position.Character), lineEnd);
        }

        public TextPosition OffsetToPosition(int offset)
        {
            offset = Clamp(offset);
            var starts = LineStarts;
            int line = starts.BinarySearch(offset);
            if (line < 0)
                line = ~line - 1;
            return new TextPosition(line, offset - starts[line]);
        }

        private List<int> LineStarts
        {
            get
            {
                if (_lineStarts == null)
                {
                    var starts = new List<int> { 0 };
                    for (int i = 0; i < _text.Length; i++)
                    {
                        if (_text[i] == '\n')
                            starts.Add(i + 1);
                    }
                    _lineStarts = starts;
                }
                return _lineStarts;
            }
        }

        private int Clamp(int offset)
        {
            return Math.Max(0, Math.Min(offset, _text.Length));
        }
    }
}
