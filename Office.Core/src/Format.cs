/*
 * Abstract base for spreadsheet-style number format codes. Format.Parse maps a code string to a
 * cached instance of the subclass that FormatParser's category selects. The base constructor
 * tokenizes the code and hands the tokens to the subclass's Analyze, which typically builds
 * Clauses. GetColor and the subclasses' formatting then use the first clause whose predicate
 * accepts a value. Instances compare and hash by their code string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Office.Core.Formatting;
using System.Diagnostics;

namespace Office.Core
{
	public abstract class Format
	{
		private readonly string _code;
		public abstract FormatCategory Category{ get; }

		/// <summary>
		/// Calls to this are removed at compile time unless DEBUG is defined; in DEBUG builds the
		/// call throws.
		/// </summary>
		[Conditional("DEBUG")]
		internal static void Warn()
		{
			throw new Exception();
		}

		private List<FormatClause> _clauses = new List<FormatClause>();

		protected Format(string code)
		{
			this._code = code;
			// Analyze is virtual, so it runs before the derived constructor body, and any field
			// that body assigns overwrites what Analyze set.
			parse();
		}

		internal abstract void Analyze(List<FormatToken> list);

		private void parse()
		{
			FormatParser fp = new FormatParser(this.Code);
			Analyze(fp.Tokens);
		}

		public object GetFormattedValue(object obj)
		{
			return GetFormattedValue(obj, null);
		}

		public abstract object GetFormattedValue(object obj, IFormatValueConverter converter);

		public static Format Parse(string formatCode)
		{
			if (formatCode == null)
				throw new ArgumentNullException("formatCode");
			Format result;
			// A repeated code returns the same cached instance without parsing it again.
			if (_table.TryGetValue(formatCode, out result))
				return result;

			FormatParser fp = new FormatParser(formatCode);

			switch (fp.GetCategory())
			{
				case FormatCategory.General:
					result = Formats.General;
					break;
				case FormatCategory.Number:
					result = new NumberFormat(formatCode);
					break;
				case FormatCategory.Currency:
					result = new CurrencyFormat(formatCode);
					break;
				case FormatCategory.Percent:
					result = new PercentFormat(formatCode);
					break;
				case FormatCategory.Date:
					result = new DateTimeFormat(formatCode);
					break;
				case FormatCategory.Text:
					result = new TextFormat(formatCode);
					break;
				case Office.Core.FormatCategory.Fraction:
					result = new FractionFormat(formatCode);
					break;
				case Office.Core.FormatCategory.Scientific:
					result = new ScientificFormat(formatCode);
					break;
				default:
					throw new NotSupportedException();
			}
			_table.Add(formatCode, result);
			return result;
		}

		public string Code
		{
			get { return _code; }
		}

		public override int GetHashCode()
		{
			return Code.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			Format o = obj as Format;
			if (o == null)
			{
				return false;
			}
			return this.Code == o.Code;
		}

		internal List<FormatClause> Clauses
		{
			get { return _clauses; }
			set { _clauses = value; }
		}

		public abstract bool CanFormat(object obj);

		public Nullable<Color> GetColor(object value)
		{
			if (value is double)
			{
				double d = (double) value;
				foreach (FormatClause c in Clauses)
				{
					// The first matching clause wins, and its color may itself be null; any
					// non-double value also gets null.
					if (c.Matches(d))
						return c.color;
				}
			}
			return null;
		}

		private static readonly Dictionary<string, Format> _table = new Dictionary<string, Format>();

		internal static object BooleanToString(bool p)
		{
			return p ? "TRUE" : "FALSE";
		}
	}
}
