/*
 * Single-character punctuation tokens. Each subclass returns its character from Char, which
 * ToString uses, and creates a new instance of itself from Create; RightCurlyBracket stands for
 * '}'.
 */
namespace Office.Spreadsheet.Parsing
{
    /// <summary>
    /// Symbol token
    /// </summary>
    internal abstract class Symbol : Token
    {
        public abstract char Char();

        public abstract Symbol Create();

        public override string ToString()
        {
            return Char().ToString();
        }
    }

    /// <summary>
    /// '}'
    /// </summary>
    internal class RightCurlyBracket : Symbol
    {
        public override char Char()
        {
            return '}';
        }

        public override Symbol Create()
        {
            return new RightCurlyBracket();
        }

        public override TokenId Type
        {
            get { return TokenId.RightCurlyBracket; }
        }
    }
}
