using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Office.Spreadsheet.Expressions;
using Office.Spreadsheet.Functions;

namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// Reads the text of a formula into an expression. Operators bind, from loosest to tightest:
	/// comparisons, &amp;, + and -, * and /, ^, unary minus and plus, %, and the reference
	/// operators (a space intersects two references). References are read in the workbook's
	/// notation and bound to the formula's sheet, or to the sheet named before "!".
	/// <para>
	/// Text that starts with "=" is a formula. Other text is a formula too, except when cell
	/// references are absolute (CellReferenceMode.Absolute, as a cell's own entry is read): then
	/// it is a constant, a number if it reads as one and text otherwise. A failure leaves the
	/// result null and sets Error.
	/// </para>
	/// </summary>
	internal class ExpressionParser : GenericParser
	{
		private readonly Workbook _workbook;
		private readonly Worksheet _worksheet;
		private readonly Cell _caller;
		private readonly bool _localized;
		private readonly CellReferenceMode _mode;
		private readonly CellNamingConvention _convention;

		public ExpressionParser(Worksheet worksheet, Cell caller, bool localized, CellReferenceMode mode)
			: this(worksheet, caller, localized, mode, worksheet.Workbook.NamingConvention)
		{
		}

		public ExpressionParser(Worksheet worksheet, Cell caller, bool localized, CellReferenceMode mode, CellNamingConvention convention)
		{
			_worksheet = worksheet;
			_workbook = worksheet.Workbook;
			_caller = caller;
			_localized = localized;
			_mode = mode;
			_convention = convention;
		}

		/// <summary>
		/// Parses against the workbook only, so every reference has to name its sheet.
		/// </summary>
		public ExpressionParser(Workbook workbook, bool localized, CellReferenceMode mode)
		{
			_workbook = workbook;
			_localized = localized;
			_mode = mode;
			_convention = workbook.NamingConvention;
		}

		/// <summary>
		/// Why the last text could not be read; null when it could.
		/// </summary>
		internal string Error { get; private set; }

		/// <summary>
		/// The cell the formula belongs to, if any; relative R1C1 references count from it.
		/// </summary>
		internal Cell Caller
		{
			get { return _caller; }
		}

		public Expression Expression(string text)
		{
			Error = null;
			try
			{
				if (text.StartsWith("="))
					return formula(text.Substring(1));
				if (_mode == CellReferenceMode.Absolute)
					return entry(text);
				return formula(text);
			}
			catch (Exception e)
			{
				Error = e.Message;
				return null;
			}
		}

		/// <summary>
		/// The constant a typed entry stands for.
		/// </summary>
		private static Expression entry(string text)
		{
			if (text.StartsWith("'"))
				return new StringConstantExpression(text.Substring(1), true);
			double d;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
				return new DoubleConstantExpression(text, d);
			return new StringConstantExpression(text);
		}

		private Expression formula(string text)
		{
			_lexer.SetText(text);
			CurrentToken = new StartToken();
			Expression result = comparison();
			Token rest = NextToken();
			if (rest != null)
				throw new UnexpectedTokenException(CurrentPragma, TokenId.StartToken, rest);
			return result;
		}

		/// <summary>
		/// The next token, which must be a number; it is consumed.
		/// </summary>
		internal Numeric Numeric()
		{
			Token t = NextToken();
			Numeric numeric = t as Numeric;
			if (numeric == null)
				throw new UnexpectedTokenException(CurrentPragma, TokenId.Numeric, t);
			CurrentToken = t;
			return numeric;
		}

		internal int ReadInteger()
		{
			return Numeric().ValueAsInteger;
		}

		#region Operators

		private Expression comparison()
		{
			Expression left = concatenation();
			while (true)
			{
				BinaryOperatorType op;
				switch (NextTokenType())
				{
					case TokenId.Equality: op = BinaryOperatorType.Equal; break;
					case TokenId.NotEqual: op = BinaryOperatorType.NotEqual; break;
					case TokenId.LessThan: op = BinaryOperatorType.LessThan; break;
					case TokenId.LessThanOrEqual: op = BinaryOperatorType.LessThanOrEqual; break;
					case TokenId.GreaterThan: op = BinaryOperatorType.GreaterThan; break;
					case TokenId.GreaterThanOrEqual: op = BinaryOperatorType.GreaterThanOrEqual; break;
					default: return left;
				}
				Eat(NextTokenType());
				left = new BinaryOperatorExpression(op, left, concatenation());
			}
		}

		private Expression concatenation()
		{
			Expression left = additive();
			while (Has(TokenId.Concatenate))
				left = new BinaryOperatorExpression(BinaryOperatorType.Concatenate, left, additive());
			return left;
		}

		private Expression additive()
		{
			Expression left = multiplicative();
			while (true)
			{
				if (Has(TokenId.Addition))
					left = new BinaryOperatorExpression(BinaryOperatorType.Add, left, multiplicative());
				else if (Has(TokenId.Subtraction))
					left = new BinaryOperatorExpression(BinaryOperatorType.Subtract, left, multiplicative());
				else
					return left;
			}
		}

		private Expression multiplicative()
		{
			Expression left = power();
			while (true)
			{
				if (Has(TokenId.Multiply))
					left = new BinaryOperatorExpression(BinaryOperatorType.Multiply, left, power());
				else if (Has(TokenId.Division))
					left = new BinaryOperatorExpression(BinaryOperatorType.Divide, left, power());
				else
					return left;
			}
		}

		private Expression power()
		{
			Expression left = unary();
			while (Has(TokenId.Power))
				left = new BinaryOperatorExpression(BinaryOperatorType.Power, left, unary());
			return left;
		}

		/// <summary>
		/// A sign binds tighter than ^, so -2^2 is 4.
		/// </summary>
		private Expression unary()
		{
			if (Has(TokenId.Subtraction))
				return new PrefixUnaryExpression(UnaryOperatorType.Subtract, unary());
			if (Has(TokenId.Addition))
				return new PrefixUnaryExpression(UnaryOperatorType.Add, unary());
			Expression result = intersection();
			while (Has(TokenId.Percent))
				result = new PercentExpression(result);
			return result;
		}

		/// <summary>
		/// Two references with only white space between them stand for the cells they share.
		/// </summary>
		private Expression intersection()
		{
			Expression left = primary();
			while (left is CellEnumeratorExpression && startsReference(NextToken()))
				left = new RangeIntersectionExpression(left, primary());
			return left;
		}

		private static bool startsReference(Token t)
		{
			if (t == null || !t.AfterSpace)
				return false;
			return t.Type == TokenId.Identifier || t.Type == TokenId.Dollar || t.Type == TokenId.ExplicitCharacter;
		}

		#endregion

		#region Operands

		private Expression primary()
		{
			Token next = NextToken();
			if (next == null)
				throw new UnexpectedTokenException(CurrentPragma, TokenId.Identifier, null);
			switch (next.Type)
			{
				case TokenId.Numeric:
					{
						Expression reference = tryReference(_worksheet);
						if (reference != null)
							return reference;
						Numeric number = Numeric();
						return new DoubleConstantExpression(number.ToString(), Convert.ToDouble(number.Value, CultureInfo.InvariantCulture));
					}
				case TokenId.ExplicitString:
					CurrentToken = next;
					return new StringConstantExpression(((ExplicitString)next).Value);
				case TokenId.Error:
					CurrentToken = next;
					return new TypedConstantExpression<Error>(next.ToString(), ((ErrorToken)next).Value);
				case TokenId.LeftParenthesis:
					return parenthesized();
				case TokenId.LeftCurlyBracket:
					return array();
				case TokenId.Dollar:
					return reference(_worksheet);
				case TokenId.LeftSquareBracket:
				case TokenId.ExplicitCharacter:
					return sheetReference(sheetName());
				case TokenId.Identifier:
					return identifier((IdentifierBase)next);
				default:
					throw new UnexpectedTokenException(CurrentPragma, TokenId.Identifier, next);
			}
		}

		private Expression parenthesized()
		{
			Eat(TokenId.LeftParenthesis);
			Expression inner = comparison();
			while (Has(TokenId.Coma))
				inner = new RangeListExpression(inner, comparison());
			Expect(TokenId.RightParenthesis);
			return new ParenthesizedExpression(inner);
		}

		/// <summary>
		/// {1,2;3,4}: elements separated by commas, rows by semicolons.
		/// </summary>
		private Expression array()
		{
			Eat(TokenId.LeftCurlyBracket);
			List<List<Expression>> rows = new List<List<Expression>>();
			List<Expression> row = new List<Expression>();
			rows.Add(row);
			while (true)
			{
				row.Add(unary());
				if (Has(TokenId.Coma))
					continue;
				if (Has(TokenId.SemiColon))
				{
					row = new List<Expression>();
					rows.Add(row);
					continue;
				}
				Expect(TokenId.RightCurlyBracket);
				break;
			}
			List<IEnumerable<Expression>> values = new List<IEnumerable<Expression>>();
			foreach (List<Expression> r in rows)
				values.Add(r);
			return new ArrayExpression(values);
		}

		private Expression identifier(IdentifierBase id)
		{
			Token after = NextToken(id);
			if (after != null && !after.AfterSpace)
			{
				if (after.Type == TokenId.LeftParenthesis)
					return function(id);
				if (after.Type == TokenId.Exclamation)
					return sheetReference(sheetName());
				if (after.Type == TokenId.Colon)
				{
					// Sheet1:Sheet3!A1 names several sheets.
					Token second = NextToken(after);
					Token bang = second == null ? null : NextToken(second);
					if (second is IdentifierBase && bang != null && bang.Type == TokenId.Exclamation)
						return sheetReference(sheetName());
				}
			}
			string upper = id.Value.ToUpperInvariant();
			if (upper == "TRUE" || upper == "FALSE")
			{
				CurrentToken = id;
				return new BooleanConstantExpression(upper == "TRUE");
			}
			Expression reference = tryReference(_worksheet);
			if (reference != null)
				return reference;
			CurrentToken = id;
			if (_worksheet != null)
				return new NameExpression(_worksheet, id.Value);
			return new NameExpression(_workbook, id.Value);
		}

		private Expression function(IdentifierBase id)
		{
			CurrentToken = id;
			Eat(TokenId.LeftParenthesis);
			TokenId separator = _localized ? FormulaHelper.FormulaArgumentSeparatorIdLocalized : TokenId.Coma;
			List<Expression> arguments = new List<Expression>();
			if (!Has(TokenId.RightParenthesis))
			{
				while (true)
				{
					TokenId next = NextTokenType();
					if (next == separator || next == TokenId.RightParenthesis)
						arguments.Add(new TypedConstantExpression<Missing>("", Missing.Value));
					else
						arguments.Add(comparison());
					if (Has(separator))
						continue;
					Expect(TokenId.RightParenthesis);
					break;
				}
			}
			SpreadsheetContext context = _workbook.Document.Context;
			Function fn = context == null ? null : context.GetFunction(id.Value, _localized);
			if (fn == null)
				fn = new UnknownFunction(id.Value.ToUpperInvariant());
			return new FunctionInvokeExpression(fn, arguments, context);
		}

		/// <summary>
		/// Reads a sheet name up to and including its "!": a plain or quoted name, a range of
		/// sheets such as Sheet1:Sheet3, or an external book such as [1]Sheet1.
		/// </summary>
		private string sheetName()
		{
			string book = "";
			if (Has(TokenId.LeftSquareBracket))
			{
				book = "[" + ReadInteger().ToString(CultureInfo.InvariantCulture) + "]";
				Expect(TokenId.RightSquareBracket);
			}
			string name = book + nameText(NextToken());
			if (Has(TokenId.Colon))
				name += ":" + nameText(NextToken());
			Expect(TokenId.Exclamation);
			return name;
		}

		private string nameText(Token t)
		{
			CurrentToken = t;
			if (t is IdentifierBase)
				return ((IdentifierBase)t).Value;
			if (t is ExplicitCharacter)
				return ((ExplicitCharacter)t).Value.ToString();
			throw new UnexpectedTokenException(CurrentPragma, TokenId.Identifier, t);
		}

		/// <summary>
		/// The reference after "Sheet!", bound to that sheet; over a range of sheets it covers the
		/// same cells on each. A name that is no reference is a name defined for the sheet.
		/// </summary>
		private Expression sheetReference(string name)
		{
			int colon = name.IndexOf(':');
			if (colon > 0)
			{
				List<Worksheet> worksheets = sheetsBetween(name.Substring(0, colon), name.Substring(colon + 1));
				List<ReferenceToken> tokens = _convention.ParseRangeReference(this);
				if (tokens == null)
					throw new NotSupportedException(name);
				if (tokens.Count == 1 && tokens[0] is CellReferenceToken)
					return new MultiSheetCellReferenceExpression(worksheets, (CellReferenceToken)tokens[0]);
				return new MultiSheetRangeReferenceExpression(worksheets, tokens);
			}
			Worksheet worksheet = _workbook.GetWorksheet(name);
			if (worksheet == null)
				throw new ArgumentException(name);
			Expression reference = tryReference(worksheet);
			if (reference != null)
				return reference;
			IdentifierBase id = Identifier();
			return new NameExpression(worksheet, id.Value);
		}

		private List<Worksheet> sheetsBetween(string first, string last)
		{
			Worksheet from = _workbook.GetWorksheet(first);
			Worksheet to = _workbook.GetWorksheet(last);
			int start = _workbook.Sheets.IndexOf(from);
			int end = _workbook.Sheets.IndexOf(to);
			if (from == null || to == null)
				throw new ArgumentException(first + ":" + last);
			List<Worksheet> result = new List<Worksheet>();
			for (int i = Math.Min(start, end); i <= Math.Max(start, end); i++)
			{
				Worksheet worksheet = _workbook.Sheets[i] as Worksheet;
				if (worksheet != null)
					result.Add(worksheet);
			}
			return result;
		}

		private Expression reference(Worksheet worksheet)
		{
			Expression result = tryReference(worksheet);
			if (result == null)
				throw new UnexpectedTokenException(CurrentPragma, TokenId.Identifier, NextToken());
			return result;
		}

		/// <summary>
		/// A reference at the current place, bound to the given sheet; null, with nothing read,
		/// when the text there is no reference.
		/// </summary>
		private Expression tryReference(Worksheet worksheet)
		{
			Token start = CurrentToken;
			List<ReferenceToken> tokens = _convention.ParseRangeReference(this);
			if (tokens == null)
			{
				CurrentToken = start;
				return null;
			}
			if (worksheet == null)
				throw new NotSupportedException("A reference needs a sheet.");
			CellReferenceMode mode = _mode == CellReferenceMode.Absolute ? CellReferenceMode.Dynamic : _mode;
			RangeFactory factory = new SingleWorksheetRangeFactory(worksheet, _worksheet, mode);
			return new UnqualifiedRangeReferenceExpression(tokens, null).QualifiedExpression(factory);
		}

		#endregion
	}
}
