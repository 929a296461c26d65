using System;

namespace Office.Spreadsheet.Parsing
{
    /// <summary>
    /// Symbol token for '{'. Create returns a new instance rather than this one.
    /// </summary>
    internal class LeftCurlyBracket : Symbol
    {
        public override char Char()
        {
            return '{';
        }

        public override Symbol Create()
        {
            return new LeftCurlyBracket();
        }

        public override TokenId Type
        {
            get { return TokenId.LeftCurlyBracket; }
        }
    }

    /// <summary>
    /// Symbol token for ','. Like the bracket, each Create call yields a new object.
    /// </summary>
    internal class Coma : Symbol
    {
        public override char Char()
        {
            return ',';
        }

        public override Symbol Create()
        {
            return new Coma();
        }

        public override TokenId Type
        {
            get { return TokenId.Coma; }
        }
    }
}
