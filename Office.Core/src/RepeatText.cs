namespace Office.Core
{
    /// <summary>
    /// Formatted text repeated to fill the rest of the cell width. A plain string has no width to
    /// fill, so it is empty there.
    /// </summary>
    public class RepeatText
    {
        private readonly string _text;

        public RepeatText(string text)
        {
            _text = text;
        }

        public string Text
        {
            get { return _text; }
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
