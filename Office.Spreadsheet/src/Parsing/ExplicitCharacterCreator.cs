/*
 * Lexes tokens that start with a single quote. Each yields one character (plain, backslash escape
 * or decimal code) or a single-quoted identifier. Match computes the token length into the Len
 * field and MatchSize returns it, so MatchSize reflects the last Match call.
 */
using System;
using System.Globalization;

namespace Office.Spreadsheet.Parsing
{
    internal class ExplicitCharacterCreator : TokenCreator
    {
        public override char[] FirstChars()
        {
            return new char[] 
            {'\''};
        }

        private int Len;

        public override Token Match(Lexer l)
        {
            // Len is 3 for the plain form 'x' and becomes 4 for a backslash escape such as '\n'.
            Len = 3;
            bool charByAscii = false;
            if (l.CurrentCharAt(1) == '\\')
            {
                // A digit after the backslash starts a decimal code; for '\65', Len grows from 4
                // while the character at Len - 2 is a digit, reaching 6 at the closing quote, then
                // drops to 5, the full token length.
                if (CharTypeManager.IsNumeric(l.CurrentCharAt(2)))
                {
                    Len = 4;
                    charByAscii = true;
                    while (CharTypeManager.IsNumeric(l.CurrentCharAt(Len - 2)))
                    {
                        Len++;
                    }
                    Len--;
                }
                else
                    Len = 4;
            }

            if (charByAscii)
            {
                String asciCode = l.Substring(l.Position + 2, Len - 3);
                // The digits are parsed as decimal with the invariant culture, whatever the
                // current culture is.
                int ascii = Int32.Parse(asciCode, NumberFormatInfo.InvariantInfo);
                return new ExplicitCharacter((char) ascii);
            }

            // When the quote is not where a character token would close, the text is a quoted
            // identifier. Len grows until it meets a quote that is neither doubled nor preceded by
            // a quote. E.g. 'it''s' gives Len 7 and the identifier it's.
            if (l.CurrentCharAt(Len - 1) != '\'')
            {
                Len--;
                while (l.CurrentCharAt(Len - 1) != '\''
                       || l.CurrentCharAt(Len) == '\''
                       || l.CurrentCharAt(Len - 2) == '\'')
                    Len++;
                string value = l.Substring(l.Position + 1, Len - 2).Replace("''", "'");
                SingleQuoteIdentifier s = new SingleQuoteIdentifier(value);
                return s;
            }

            if (Len == 3)
                return new ExplicitCharacter(l.Substring(l.Position + 1, 1)[0]);
            if (Len == 4)
            {
                // Only the character right after the backslash is used to pick the escaped
                // character.
                char c = l.Substring(l.Position + 2, Len - 1)[0];
                char result;
                switch (c)
                {
                    case 'a':
                        result = '\a';
                        break;
                    case 'b':
                        result = '\b';
                        break;
                    case 'f':
                        result = '\f';
                        break;
                    case 'n':
                        result = '\n';
                        break;
                    case 'r':
                        result = '\r';
                        break;
                    case 't':
                        result = '\t';
                        break;
                    case 'v':
                        result = '\v';
                        break;
                    case '\'':
                        result = '\'';
                        break;
                    case '\"':
                        result = '\"';
                        break;
                    case '\\':
                        result = '\\';
                        break;
                    case '0':
                        result = '\0';
                        break;
                    // The four characters from offset Len - 1 go to Numeric.LongHexa, and Len
                    // grows by 4 to include them in the token.
                    case 'u':
                        {
                            String longHexaAux = l.Substring(l.Position + Len - 1, 4);
                            int longHexaV = (int) Numeric.LongHexa(longHexaAux);
                            result = (char) longHexaV;
                            Len += 4;
                            break;
                        }
                    case 'x':
                        {
                            // For 'x' the digits run up to the next quote, so the length varies
                            // and Len grows by that count.
                            int auxLen = 1;
                            while (l[l.Position + Len - 1 + auxLen] != '\'')
                            {
                                auxLen++;
                            }
                            String longHexaAux = l.Substring(l.Position + Len - 1, auxLen);
                            int longHexaV = (int) Numeric.LongHexa(longHexaAux);
                            result = (char) longHexaV;
                            Len += auxLen;
                            break;
                        }
                    default:
                        throw new InvalidCharacterException(c);
                }
                return new ExplicitCharacter(result);
            }

            throw new InvalidCharacterException(l.CurrentCharAt(1));
        }


        public override int MatchSize()
        {
            return Len;
        }
    }
}
