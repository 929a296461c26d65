/*
 * Lexer symbol for the = character; Create returns a fresh instance and Type reports
 * TokenId.Equality.
 */
namespace Office.Spreadsheet.Parsing
{
    internal class Equality : Symbol
    {
        public override char Char()
        {
            return '=';
        }

        public override Symbol Create()
        {
            return new Equality();
        }

        public override TokenId Type
        {
            get { return TokenId.Equality; }
        }
    }
}
