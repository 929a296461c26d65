// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using System;

namespace ActiproSoftware.Text
{
    /// <summary>
    /// Walks a snapshot's text from an offset, forwards or backwards.
    /// </summary>
    public interface ITextSnapshotReader
    {
        int Offset { get; set; }

        /// <summary>
        /// Whether the character at the offset is whitespace; the end of the text, and the place
        /// before its start that a reverse read runs into, count as whitespace.
        /// </summary>
        bool IsCharacterWhitespace { get; }

        /// <summary>Returns the character at the offset and moves past it ('\0' at the end).</summary>
        char ReadCharacter();

        /// <summary>Moves back one character and returns it ('\0' at the start).</summary>
        char ReadCharacterReverse();

        /// <summary>Returns up to length characters before the offset and moves back over them.</summary>
        string ReadTextReverse(int length);

        /// <summary>Returns up to length characters before the offset without moving.</summary>
        string PeekTextReverse(int length);

        void GoToCurrentSnapshotLineStart();

        void GoToCurrentSnapshotLineEnd();

        void GoToPreviousSnapshotLineEnd();
    }

    internal sealed class TextSnapshotReader : ITextSnapshotReader
    {
        private readonly string _text;
        private int _offset;
        private bool _beforeStart;

        public TextSnapshotReader(string text, int offset)
        {
            _text = text;
            _offset = offset;
        }

        public int Offset
        {
            get { return _offset; }
            set
            {
                _offset = Math.Max(0, Math.Min(value, _text.Length));
                _beforeStart = false;
            }
        }

        public bool IsCharacterWhitespace
        {
            get { return _beforeStart || _offset >= _text.Length || char.IsWhiteSpace(_text[_offset]); }
        }

        public char ReadCharacter()
        {
            _beforeStart = false;
            if (_offset >= _text.Length)
                return '\0';
            return _text[_offset++];
        }

        public char ReadCharacterReverse()
        {
            if (_offset == 0)
            {
                _beforeStart = true;
                return '\0';
            }
            return _text[--_offset];
        }

        public string ReadTextReverse(int length)
        {
            string text = PeekTextReverse(length);
            _offset -= text.Length;
            return text;
        }

        public string PeekTextReverse(int length)
        {
            length = Math.Max(0, Math.Min(length, _offset));
            return _text.Substring(_offset - length, length);
        }

        public void GoToCurrentSnapshotLineStart()
        {
            _beforeStart = false;
            while (_offset > 0 && _text[_offset - 1] != '\n')
                _offset--;
        }

        public void GoToCurrentSnapshotLineEnd()
        {
            _beforeStart = false;
            while (_offset < _text.Length && _text[_offset] != '\n')
                _offset++;
        }

        public void GoToPreviousSnapshotLineEnd()
        {
            GoToCurrentSnapshotLineStart();
            if (_offset > 0)
                _offset--;
        }
    }
}
