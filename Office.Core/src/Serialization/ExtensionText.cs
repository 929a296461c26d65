namespace Office.Core.Serialization
{
    /// <summary>
    /// A text node inside an extension element, kept so it is written back in place.
    /// </summary>
    public class ExtensionText : ExtensionNode
    {
        private string _text;

        public ExtensionText(string text)
        {
            _text = text;
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            _text = context.Reader.Value;
            context.Reader.Read();
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            context.WriteString(_text);
        }
    }
}
