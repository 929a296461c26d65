/*
 * Lexer symbol for the < character; Create returns a fresh instance and Type reports
 * TokenId.LessThan.
 */
namespace Office.Spreadsheet.Parsing
{
    internal class LessThan : Symbol
    {
        public override char Char()
        {
            return '<';
        }

        public override Symbol Create()
        {
            return new LessThan();
        }

        public override TokenId Type
        {
            get { return TokenId.LessThan; }
        }
    }
}
