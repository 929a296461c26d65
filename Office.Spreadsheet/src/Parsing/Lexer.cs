using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// Cuts formula text into tokens. Symbols, names and quoted names come from token creators
	/// picked by their first character, the longest match winning; numbers, double-quoted strings
	/// and error values are read here. White space separates tokens and is noted on the token
	/// after it.
	/// </summary>
	internal class Lexer
	{
		private static readonly Dictionary<char, List<TokenCreator>> _creators = createCreators();

		private static readonly string[] _errorCodes = { "#NULL!", "#DIV/0!", "#VALUE!", "#REF!", "#NAME?", "#NUM!", "#N/A" };

		private string _text = "";
		private int _position;

		private static Dictionary<char, List<TokenCreator>> createCreators()
		{
			List<TokenCreator> creators = new List<TokenCreator>();
			foreach (Symbol symbol in new Symbol[] {
				new Addition(), new Subtraction(), new Multiply(), new Division(), new Power(), new Percent(),
				new Concatenate(), new Equality(), new LessThan(), new GreaterThan(), new LeftParenthesis(),
				new RightParenthesis(), new LeftCurlyBracket(), new RightCurlyBracket(), new LeftSquareBracket(),
				new RightSquareBracket(), new Coma(), new SemiColon(), new Colon(), new Exclamation(), new Dollar() })
			{
				creators.Add(new SymbolCreator(symbol));
			}
			creators.Add(new MCSymbolCreator(new NotEqual()));
			creators.Add(new MCSymbolCreator(new LessThanOrEqual()));
			creators.Add(new MCSymbolCreator(new GreaterThanOrEqual()));
			creators.Add(new IdentifierCreator());
			creators.Add(new ExplicitCharacterCreator());

			Dictionary<char, List<TokenCreator>> result = new Dictionary<char, List<TokenCreator>>();
			foreach (TokenCreator creator in creators)
			{
				foreach (char c in creator.FirstChars())
				{
					List<TokenCreator> list;
					if (!result.TryGetValue(c, out list))
					{
						list = new List<TokenCreator>();
						result.Add(c, list);
					}
					list.Add(creator);
				}
			}
			return result;
		}

		/// <summary>
		/// Starts over on a new text.
		/// </summary>
		internal void SetText(string text)
		{
			_text = text ?? "";
			_position = 0;
		}

		/// <summary>
		/// Where the next token starts.
		/// </summary>
		internal int Position
		{
			get { return _position; }
		}

		/// <summary>
		/// The character at the given place in the text; '\0' past its end.
		/// </summary>
		internal char this[int index]
		{
			get { return index >= 0 && index < _text.Length ? _text[index] : '\0'; }
		}

		/// <summary>
		/// The character at the given distance from the current position.
		/// </summary>
		internal char CurrentCharAt(int offset)
		{
			return this[_position + offset];
		}

		internal string Substring(int start, int length)
		{
			if (start + length > _text.Length)
				length = _text.Length - start;
			return _text.Substring(start, length);
		}

		/// <summary>
		/// The next token, or null at the end of the text.
		/// </summary>
		internal Token NextToken()
		{
			bool afterSpace = false;
			while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
			{
				_position++;
				afterSpace = true;
			}
			if (_position >= _text.Length)
				return null;
			int start = _position;
			int length;
			Token token = readToken(out length);
			token.Position = start;
			token.AfterSpace = afterSpace;
			_position = start + length;
			return token;
		}

		private Token readToken(out int length)
		{
			char c = _text[_position];
			if (CharTypeManager.IsNumeric(c) || (c == '.' && CharTypeManager.IsNumeric(CurrentCharAt(1))))
				return readNumber(out length);
			if (c == '"')
				return readString(out length);
			if (c == '#')
				return readError(out length);

			List<TokenCreator> candidates;
			if (!_creators.TryGetValue(c, out candidates))
			{
				// A name may start with any letter, not only the ASCII ones.
				if (!char.IsLetter(c))
					throw new InvalidCharacterException(c);
				candidates = _creators['_'];
			}
			Token best = null;
			length = 0;
			foreach (TokenCreator creator in candidates)
			{
				Token token = creator.Match(this);
				if (token != null && creator.MatchSize() > length)
				{
					best = token;
					length = creator.MatchSize();
				}
			}
			if (best == null)
				throw new InvalidCharacterException(c);
			return best;
		}

		/// <summary>
		/// Digits with an optional fraction and exponent, such as 12, 0.5, .5 or 1.5E+3.
		/// </summary>
		private Token readNumber(out int length)
		{
			int i = _position;
			while (CharTypeManager.IsNumeric(this[i]))
				i++;
			if (this[i] == '.')
			{
				i++;
				while (CharTypeManager.IsNumeric(this[i]))
					i++;
			}
			if ((this[i] == 'E' || this[i] == 'e') && (CharTypeManager.IsNumeric(this[i + 1]) ||
				((this[i + 1] == '+' || this[i + 1] == '-') && CharTypeManager.IsNumeric(this[i + 2]))))
			{
				i += 2;
				while (CharTypeManager.IsNumeric(this[i]))
					i++;
			}
			length = i - _position;
			string text = _text.Substring(_position, length);
			return new Numeric(text, text);
		}

		/// <summary>
		/// A text in double quotes, where two quotes stand for one.
		/// </summary>
		private Token readString(out int length)
		{
			StringBuilder value = new StringBuilder();
			int i = _position + 1;
			while (true)
			{
				if (i >= _text.Length)
					throw new InvalidCharacterException('"');
				if (_text[i] == '"')
				{
					if (this[i + 1] != '"')
						break;
					i++;
				}
				value.Append(_text[i]);
				i++;
			}
			length = i + 1 - _position;
			return new ExplicitString(value.ToString(), _text.Substring(_position, length));
		}

		private Token readError(out int length)
		{
			foreach (string code in _errorCodes)
			{
				if (string.Compare(_text, _position, code, 0, code.Length, StringComparison.OrdinalIgnoreCase) == 0)
				{
					length = code.Length;
					return new ErrorToken((Error)Error.Parse(code));
				}
			}
			throw new InvalidCharacterException('#');
		}
	}
}
