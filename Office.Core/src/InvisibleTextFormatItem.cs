using System;

namespace Office.Core
{
    /// <summary>
    /// Format item for the "_x" padding code: yields an InvisibleText for its character, whatever
    /// value is passed in.
    /// </summary>
    internal class InvisibleTextFormatItem : FormatItem
    {
        private readonly string _text;

        public InvisibleTextFormatItem(string text)
        {
            _text = text;
        }

        public override object Format(IFormattable obj)
        {
            return new InvisibleText(_text);
        }
    }
}
