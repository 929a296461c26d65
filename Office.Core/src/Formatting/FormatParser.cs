/*
 * Turns a number format string into a flat list of tokens, all in the constructor, and GetCategory
 * then classifies the format from that list. The constructor moves a position cursor over the
 * text. CurrentChar and the indexer read at the cursor and return '\0' past the end, which ends
 * every scanning loop. Runs of placeholder, currency or literal characters each become one token,
 * while brackets, quotes, escapes and date letters are handled separately. Tokens keeps the order
 * in which the characters appeared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media;
using System.Linq;

namespace Office.Core.Formatting
{
    sealed class FormatParser
    {
        private readonly string _text;
        /// <summary>
        /// Stays null for General formats, because those return before it is set.
        /// </summary>
        private readonly string _currentText;
    	private int _currentPosition;
    	/// <summary>
    	/// Tokens are kept in source order, and GetCategory depends on that order because the first
    	/// General, date or percent token decides its result.
    	/// </summary>
    	internal readonly List<FormatToken> Tokens = new List<FormatToken>();

        public FormatParser(string text)
        {
            _text = text;
            // Matching ignores case, so "General" or "g" gives a single GeneralToken and no
            // further parsing.
            if (text.ToLower() == "general" || text.ToLower() == "g")
            {
                Tokens.Add(new GeneralToken());
                return;
            }

            // Any text that starts with general, such as "General;-0", also collapses to one
            // GeneralToken, and everything after the word is ignored.
            if(text.ToLower().StartsWith("general"))
            {
                Tokens.Add(new GeneralToken());
                return;
            }

            _currentText = text;
            _currentPosition = 0;
            // Every branch moves the cursor forward at least one character before continuing, so
            // the loop always progresses. A literal NUL character in the text also stops it.
            while (CurrentChar != '\0')
            {
                if (isNumeric(CurrentChar)) // 0, # or ?
                {
                    // Runs are greedy, so "#,##0" yields NumericToken "#", LiteralToken ",", then
                    // NumericToken "##0".
                    var buffer = new StringBuilder();
                    while (isNumeric(CurrentChar))
                    {
                        buffer.Append(CurrentChar.ToString());
                        moveNext();
                    }
                    Tokens.Add(new NumericToken(buffer.ToString()));
                    continue;
                }

                // Adjacent currency symbols merge into one CurrencyToken, so "$$" becomes a single
                // token.
                if( isCurrency(CurrentChar) )
                {
                    var buffer = new StringBuilder();
                    while (isCurrency(CurrentChar))
                    {
                        buffer.Append(CurrentChar.ToString());
                        moveNext();
                    }
                    Tokens.Add(new CurrencyToken(buffer.ToString()));
                    continue;
                }

                // Spaces, commas, parentheses, signs, colons and E/e merge into one LiteralToken.
                // An E in such a token is what GetCategory treats as an exponent marker.
                if( isLiteral(CurrentChar))
                {
                    var buffer = new StringBuilder();
                    while (isLiteral(CurrentChar))
                    {
                        buffer.Append(CurrentChar.ToString());
                        moveNext();
                    }
                    Tokens.Add(new LiteralToken(buffer.ToString()));
                    continue;
                }

                switch(CurrentChar)
                {
                    // '@' is the text placeholder, and GetCategory maps it to Text only when no
                    // number placeholder or currency is present.
                    case '@':
                        Tokens.Add( new ExplicitStringToken() );
                        moveNext();
                        continue;
                    case '%':
                        Tokens.Add( new PercentToken() );
                        moveNext();
                        continue;
                    // '*' and '_' each take the next character into their token. If the format
                    // ends right after them, parsing stops and no token is added.
                    case '*':
                        moveNext();
                        if( CurrentChar == '\0')
                            return;
                        Tokens.Add( new RepeatToken(CurrentChar) );
                        moveNext();
                        continue;
                    case '_':
                        moveNext();
                        if( CurrentChar == '\0')
                            return;
                        Tokens.Add( new InvisibleToken(CurrentChar) );
                        moveNext();
                        continue;
                    case '.':
                        Tokens.Add( new DotToken() );
                        moveNext();
                        continue;
                    case ';':
                        Tokens.Add( new ClauseSeparatorToken() );
                        moveNext();
                        continue;
                    case '/':
                        Tokens.Add(new SlashToken());
                        moveNext();
                        continue;
                    // Date and time letters of either case are grouped while the lower-cased
                    // letter stays the same, so "yyyy" is one token and "mmdd" is two. Months and
                    // minutes both arrive here as m.
                    case 'd':
                    case 'D':
                    case 'h':
                    case 'H':
                    case 'm':
                    case 'M':
                    case 's':
                    case 'S':
                    case 'y':
                    case 'Y':
                        char c = CurrentChar;
                        char first = c.ToString().ToLower()[0];
                        var dateBuffer = new StringBuilder();

                        // '\0' lower-cases to itself and never equals a letter, so the loop stops
                        // at the end of the text.
                        while (CurrentChar.ToString().ToLower()[0] == first)
                        {
                            dateBuffer.Append(CurrentChar);
                            moveNext();
                        }

                        // Only lower-case h is changed, so "hh" and "Hh" both become "HH", and
                        // every other letter keeps its case.
                        Tokens.Add(new DateTimeToken(dateBuffer.ToString().Replace('h', 'H')));
                        continue;
                    // Starting from the letter after A, this optionally skips m, '/', p and m in
                    // that order, ignoring case. "AM/PM" advances five characters, "A/P" three,
                    // and a lone "a" one, and all of them give the same AmPmToken.
                    case 'A':
                    case 'a':
                        int position = _currentPosition + 1;
                        if(this[position].ToString().ToLower()[0] == 'm')
                            ++position;
                        if (this[position].ToString().ToLower()[0] == '/')
                            ++position;
                        if (this[position].ToString().ToLower()[0] == 'p')
                            ++position;
                        if (this[position].ToString().ToLower()[0] == 'm')
                            ++position;
                        
                        Tokens.Add( new AmPmToken() );
                        _currentPosition = position;
                        continue;
                    case '[':
                        // The bracket ends at the first ']' or ';' after it, or at the end of the
                        // text. When ';' comes first, the cursor also moves past it, so no
                        // ClauseSeparatorToken is added for that ';'.
                        var closeBracketIndex = _currentText.IndexOfAny(new char[] { ']', ';' }, _currentPosition + 1);
                        if (closeBracketIndex == -1)
                            closeBracketIndex = _currentText.Length;
                        var content = _currentText.Substring(_currentPosition+1, closeBracketIndex - _currentPosition - 1);
                        _currentPosition = closeBracketIndex + 1;
                        Color color;
                        // The content is tried as a colour name, then as "h" in either case, then
                        // by its first character. Anything else, such as an unknown word, adds no
                        // token.
                        if (GetColor(content, out color))
                            Tokens.Add(new ColorToken(color));
                        else if (content.ToLower() == "h")
                            Tokens.Add(new TotalHoursToken());
                    	else if (content.Length == 0)
                    		continue;
						else if (content[0] == '$')
						{
							// The symbol runs from after '$' to the first '-', so "$€-1" gives
							// "€". With no dash, the whole content is kept and one leading '$' is
							// removed if more remains, so "$€" gives "€" and "$" stays "$". "$-1"
							// yields an empty symbol and falls back to "$".
							var dashIndex = content.IndexOf('-');
							var subContent = content;
							if (dashIndex > 0)
								subContent = content.Substring(1, dashIndex - 1);
							if (subContent.Length == 0)
								subContent = "$";
							if (subContent.Length > 1 && subContent.StartsWith("$"))
								subContent = subContent.Substring(1);
							Tokens.Add(new CurrencyToken(subContent));
						}
						else if (content[0] == '<')
						{
							int length;
							int temp = 1;
							if (content.Length > 1 && content[1] == '=')
								temp++;
							length = temp;
							// The ConditionToken receives the whole bracket content, for example
							// "<=100", operator included.
							Tokens.Add(new ConditionToken(content));
						}
						else if (content[0] == '>')
						{
							int length;
							int temp = 1;
							if (content.Length > 1 && content[1] == '=')
								temp++;
							length = temp;
							Tokens.Add(new ConditionToken(content));
						}
						continue;
                    case '"':
                        // Quoted text runs to the next '"', or to the end of the text when the
                        // quote is unclosed. The quotes themselves are dropped and the cursor
                        // moves past the closing one.
                        var closeQuoteIndex = _currentText.IndexOfAny(new char[] { '"' }, _currentPosition + 1);
                        if (closeQuoteIndex == -1)
                            closeQuoteIndex = _currentText.Length;
                        var literal = _currentText.Substring(_currentPosition+1, closeQuoteIndex - _currentPosition - 1);
                        Tokens.Add( new LiteralToken(literal) { IsQuoted = true } );
                        _currentPosition = closeQuoteIndex + 1;
                        continue;
                    // The character after a backslash becomes a LiteralToken even when it is a
                    // placeholder such as '0'. A trailing backslash ends parsing.
                    case '\\':
                        moveNext();
                        if( CurrentChar == '\0')
                            return;
                        Tokens.Add( new LiteralToken(CurrentChar.ToString()) );
                        moveNext();
                        continue;
                    // A digit 1-9 starts an integer, and every following digit, zeros included,
                    // joins it. "16" becomes IntegerToken 16, while a run starting with 0 is taken
                    // earlier by the placeholder branch.
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        var numBuffer = new StringBuilder();
                        while( char.IsDigit(CurrentChar))
                        {
                            numBuffer.Append(CurrentChar.ToString());
                            moveNext();
                        }
                        Tokens.Add( new IntegerToken(int.Parse(numBuffer.ToString())) );
                        continue;
                }
                // Any other character, such as an unrecognised letter, becomes a one-character
                // UnhandledToken.
                Tokens.Add(new UnhandledToken(CurrentChar));
                moveNext();
            }
        }

        /// <summary>
        /// Maps the eight supported colour names, ignoring case. On a miss it returns false and
        /// sets color to Black.
        /// </summary>
        private static bool GetColor(string name, out Color color)
        {
            switch (name.ToLower())
            {
                case "red":
                    color = Colors.Red;
                    return true;
                case "black":
                    color = Colors.Black;
                    return true;
                case "blue":
                    color = Colors.Blue;
                    return true;
                case "cyan":
                    color = Colors.Cyan;
                    return true;
                case "green":
                    color = Colors.Green;
                    return true;
                case "magenta":
                    color = Colors.Magenta;
                    return true;
                case "white":
                    color = Colors.White;
                    return true;
                case "yellow":
                    color = Colors.Yellow;
                    return true;
                default:
                    color = Colors.Black;
                    return false;
            }
        }

        private char CurrentChar
        {
            get { return this[_currentPosition]; }
        }

        /// <summary>
        /// Checks the index against the length, so lookahead such as in the AM/PM branch can run
        /// past the end and read '\0' instead of failing.
        /// </summary>
        private char this[int i]
        {
            get
            {
                if (i >= _currentText.Length)
                    return '\0';
                return _currentText[i];
            }
        }

        private void moveNext()
        {
            _currentPosition++;
        }

        private static bool isNumeric(char c)
        {
            switch( c )
            {
                case '0':
                case '#':
                case '?':
                    return true;
            }
            return false;
        }

        private static bool isCurrency(char c)
        {
            switch( c )
            {
                case '$':
                case '\u20AC':
                case '\uFFE5':
                case '\u00A5':
                case '\u00A3':
                    return true;
            }
            return false;
        }

        private static bool isLiteral(char c)
        {
            switch( c )
            {
                case ' ':
                case ',':
                case '(':
                case ')':
                case '-':
                case '+':
                case ':':
                case 'E':
                case 'e':
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Scans tokens in order, and a GeneralToken, DateTimeToken or PercentToken returns at
        /// once, so whichever of these comes first decides the result. Otherwise flags gathered
        /// from all tokens decide. "#,##0.00" gives Number, "$#,##0" Currency, "# ?/?" Fraction and
        /// "0.00E+00" Scientific (its "E+" literal). "@" gives Text, and a format made only of
        /// literals gives General.
        /// </summary>
        internal FormatCategory GetCategory()
        {
            bool hasNumeric = false;
            bool hasSlash = false;
            bool hasString = false;
            bool hasLiteral = false;
            bool hasCurrency = false;

            foreach (FormatToken token in Tokens)
            {
                if (token is GeneralToken)
                {
                    return FormatCategory.General;
                }

                if (token is DateTimeToken)
                {
                    return FormatCategory.Date;
                }

                if (token is CurrencyToken)
                    hasCurrency = true;
                if (token is NumericToken)
                    hasNumeric = true;
                if (token is SlashToken)
                    hasSlash = true;

                if (token is PercentToken)
                {
                    return FormatCategory.Percent;
                }

                if( token is ExplicitStringToken)
                {
                    hasString = true;
                }

                // Once a literal containing E is found, later literals are not checked. Quoted text
                // is shown as is, so an E in it marks no exponent.
                if( token is LiteralToken && !((LiteralToken)token).IsQuoted && !hasLiteral)
                {
                    hasLiteral = token.Code.ToUpper().Contains("E");
                }
            }

            // Currency is checked before the number flags, so "$0.00" is Currency even though it
            // has placeholders.
            if(hasCurrency)
                return FormatCategory.Currency;

            if (hasNumeric)
            {
                if (hasSlash)
                {
                    return FormatCategory.Fraction;
                }
                else if (hasLiteral)
                {
                    return FormatCategory.Scientific;
                }
                else
                {
                    return FormatCategory.Number;
                }
            }

            if (hasString)
            {
                return FormatCategory.Text;
            }

            return FormatCategory.General;
        }

        /// <summary>
        /// Holds a character that no other rule claims; its code is that character and its length
        /// is always one.
        /// </summary>
        internal sealed class UnhandledToken : FormatToken
        {
            private readonly char _c;
            public UnhandledToken(char c)
            {
                _c = c;
            }

            public override int Length
            {
                get { return 1; }
            }

            internal override string Code
            {
                get { return _c.ToString(); }
            }
        }
    }
}
