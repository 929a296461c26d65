/*
 * Provides token lookahead and consumption on top of a Lexer for the parsers built on it. Tokens
 * pulled from the lexer are linked into a chain through Token.Next, so asking for the successor of
 * a token reuses an already linked one and calls the lexer only when none exists, which makes
 * peeking repeatable. NextIs and NextTokenType only peek, while Expect, Eat, Has, Identifier and
 * GetTokens move CurrentToken forward. CurrentToken must be set before any lookahead, because
 * every lookahead starts from it. Lexer failures and mismatches are reported with a CodeLinePragma
 * built from _fileName and the current token's position.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Collections;

namespace Office.Spreadsheet.Parsing {
    internal class GenericParser {
        internal Lexer _lexer = new Lexer();

        internal Token CurrentToken;

        internal string _fileName;

        internal Token NextToken() {
            var e = NextToken(CurrentToken);
            return e;
        }

        /// <summary>
        /// Lazy: each element moves CurrentToken forward when the consumer asks for the next one,
        /// so enumerating consumes the parser's input.
        /// </summary>
        public IEnumerable<Token> GetTokens() {
            Token t = NextToken();
            while(t != null) {
                yield return t;
                SetCurrentToken(t);
                t = NextToken();
            }
        }

        /// <summary>
        /// A lexer result is stored as n.Next, so a second call from the same token returns it
        /// again. A null from the lexer is not stored, so at the end of input the lexer is asked
        /// again on the next call.
        /// </summary>
        internal virtual Token NextToken(Token n) {
            if(n.Next != null)
                return n.Next;
            Token m;
            try {
                m = _lexer.NextToken();
            } catch(Exception e) {
                // Only the message is kept. The position is that of CurrentToken, not of the text
                // the lexer failed on.
                throw new ParsingException(CurrentPragma, e.Message);
            }
            if(m == null)
                return null;
            n.Next = m;
            return m;
        }

        protected void Expect(TokenId type) {
            Token t = NextToken();
            if(t == null)
                throw new UnexpectedTokenException(CurrentPragma, type, t);
            if(t.Type != type)
                throw new UnexpectedTokenException(CurrentPragma, type, t);
            CurrentToken = t;
        }
        protected CodeLinePragma CurrentPragma {
            get { return getPragma(CurrentToken); }
        }

        private CodeLinePragma getPragma(Token t) {
            return new CodeLinePragma(_fileName, t.Position);
        }

        protected CodeLinePragma CurrentEndPragma {
            get { return new CodeLinePragma(_fileName, CurrentToken.Position); }
        }
        protected CodeLinePragma CurrentFullPragma {
            get {
                var p = CurrentPragma;
                return p;
            }
        }



        public bool NextIs(TokenId t) {
            Token e = NextToken();
            if(e == null)
                return false;
            if(e.Type == t)
                return true;
            return false;
        }

        /// <summary>
        /// At the end of input this returns TokenId.StartToken instead of a real token type.
        /// </summary>
        public TokenId NextTokenType() {
            Token e = NextToken();
            if(e == null)
                return TokenId.StartToken;
            return e.Type;
        }

        protected void Eat(TokenId t) {
            CurrentToken = NextToken();
        }

        /// <summary>
        /// Consumes the token only on a match. On a mismatch or at the end of input the position is
        /// unchanged, so a caller can try another alternative.
        /// </summary>
        public bool Has(TokenId t) {
            Token e = NextToken();
            if(e == null)
                return false;
            if(e.Type == t) {
                SetCurrentToken(e);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overridable hook. Has and GetTokens advance through it, while Expect, Eat and Identifier
        /// assign CurrentToken directly.
        /// </summary>
        internal virtual void SetCurrentToken(Token n) {
            CurrentToken = n;
        }

        /// <summary>
        /// Matches on the token's class (any IdentifierBase subtype), not on its TokenId. The
        /// exception still reports TokenId.Identifier as the expected type.
        /// </summary>
        internal IdentifierBase Identifier() {
            Token t = NextToken();
            if(t is IdentifierBase) {
                CurrentToken = t;
                return (IdentifierBase)t;
            }
            throw new UnexpectedTokenException(CurrentPragma, TokenId.Identifier, t);
        }
    }
}
