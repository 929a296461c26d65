// Stand-in for Actipro's text model, written for this project from the calls its parts make.
namespace ActiproSoftware.Text
{
    /// <summary>
    /// A place in a text as a zero-based line and a zero-based character in that line.
    /// </summary>
    public struct TextPosition
    {
        private readonly int _line;
        private readonly int _character;

        public TextPosition(int line, int character)
        {
            _line = line;
            _character = character;
        }

        public int Line
        {
            get { return _line; }
        }

        public int Character
        {
            get { return _character; }
        }
    }
}
