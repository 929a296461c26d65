/*
 * Token that holds a single literal character, reported as TokenId.ExplicitCharacter; ToString
 * wraps it in quotes, so x shows as 'x'.
 */
namespace Office.Spreadsheet.Parsing
{
    internal sealed class ExplicitCharacter : Token
    {
        public readonly char Value;

        public ExplicitCharacter(char c)
        {
            Value = c;
        }

        public override string ToString()
        {
            return "'" + Value + "'";
        }

        public override TokenId Type
        {
            get { return TokenId.ExplicitCharacter; }
        }
    }
}
