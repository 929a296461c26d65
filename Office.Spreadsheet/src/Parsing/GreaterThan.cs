/*
 * Lexer symbol for the > character; Create returns a fresh instance and Type reports
 * TokenId.GreaterThan.
 */
namespace Office.Spreadsheet.Parsing
{
    internal class GreaterThan : Symbol
    {
        public override char Char()
        {
            return '>';
        }

        public override Symbol Create()
        {
            return new GreaterThan();
        }

        public override TokenId Type
        {
            get { return TokenId.GreaterThan; }
        }
    }
}
