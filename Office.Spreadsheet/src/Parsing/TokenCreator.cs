/*
 * Keyword matching for the lexer: each TokenCreator gives the characters a token can start with,
 * its length, and a Match attempt at the lexer's position. KeywordCreator matches one keyword's
 * name.
 */
using System;

namespace Office.Spreadsheet.Parsing
{
    internal abstract class TokenCreator
    {
        public abstract Token Match(Lexer l);
        public abstract char[] FirstChars();

        public abstract int MatchSize();
    }

    internal class KeywordCreator : TokenCreator
    {
        readonly int Length;
        readonly String matchString;
        readonly Keyword tokenType;

        public KeywordCreator(Keyword t)
        {
            tokenType = t;
            matchString = t.Name();
            Length = matchString.Length;
        }

        public override int MatchSize()
        {
            return Length;
        }

        public override Token Match(Lexer l)
        {
            // Compares case-sensitively from l.Position without moving it, and returns null on the
            // first differing character.
            for (int i = 0; i < Length; i++)
            {
                char c = l[i + l.Position];
                if (c != matchString[i])
                {
                    return null;
                }
            }
            // The match also fails when IsAlphaNum_ holds for the character just past the name.
            if (CharTypeManager.IsAlphaNum_(l[Length + l.Position]))
            {
                return null;
            }
            return tokenType.Create();
        }

        public override char[] FirstChars()
        {
            return new char[] { matchString[0] };
        }
    }
}
