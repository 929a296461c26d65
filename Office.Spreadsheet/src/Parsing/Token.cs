using System;

namespace Office.Spreadsheet.Parsing
{
    /// <summary>
    /// A piece of formula text as the lexer cut it. Tokens read ahead are chained through Next,
    /// so a parser can look ahead and step back without reading the text again.
    /// </summary>
    internal abstract class Token
    {
        public abstract TokenId Type { get; }

        /// <summary>
        /// The token after this one, once it has been read.
        /// </summary>
        internal Token Next;

        /// <summary>
        /// Where the token starts in the text.
        /// </summary>
        internal int Position;

        /// <summary>
        /// White space came before the token; between two references that is the intersection
        /// operator.
        /// </summary>
        internal bool AfterSpace;
    }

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
