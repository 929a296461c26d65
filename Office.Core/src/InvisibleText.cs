namespace Office.Core
{
    /// <summary>
    /// Formatted text that takes the width of Text without being drawn. As a plain string it is
    /// one space per character.
    /// </summary>
    public class InvisibleText
    {
        private readonly string _text;

        public InvisibleText(string text)
        {
            _text = text;
        }

        public string Text
        {
            get { return _text; }
        }

        public override string ToString()
        {
            return new string(' ', _text.Length);
        }
    }
}
