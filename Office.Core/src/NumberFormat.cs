/*
 * Handles numeric format codes split into clauses. Analyze groups the tokens between ';'
 * separators and builds a FormatClause for each group. Only after all clauses exist does it call
 * Adjust on each, because Adjust depends on the final clause count. GetFormattedValue sends a
 * double to the first clause whose predicate accepts it. IncreaseDecimal and DecreaseDecimal
 * re-tokenize the code, edit the tokens, rebuild the string and return it through Format.Parse, so
 * the result is a cached format that may be of another subclass.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Office.Core.Formatting;

namespace Office.Core
{
	public class NumberFormat : Format
	{
		public override FormatCategory Category
		{
			get
			{
				return FormatCategory.Number;
			}
		}

		public NumberFormat(string code)
			: base(code)
		{
		}

		public override object GetFormattedValue(object o, IFormatValueConverter converter)
		{
			if (o == null)
				return "";
			if (o is string)
				return o;
			if (o is double)
			{
				double d = (double)o;
				foreach (FormatClause c in this.Clauses)
				{
					if (c.Matches(d))
						return c.Format(d);
				}
				// Reached only when no clause predicate accepts the value.
				throw new NotSupportedException();
			}
			if (o is bool)
			{
				return Format.BooleanToString((bool)o);
			}
			return o.ToString();
		}

		public override bool CanFormat(object o)
		{
			if (o is double)
				return true;
			return false;
		}

		internal override void Analyze(List<FormatToken> list)
		{
			List<List<FormatToken>> outer = new List<List<FormatToken>>();

			List<FormatToken> inner = new List<FormatToken>();
			foreach (FormatToken t in list)
			{
				if (t is ClauseSeparatorToken)
				{
					outer.Add(inner);
					inner = new List<FormatToken>();
				}
				else
				{
					inner.Add(t);
				}
			}
			// A trailing ';' adds no empty clause, but empty groups before or between separators
			// are kept, so "0;;0" yields three clauses.
			if (inner.Count > 0)
				outer.Add(inner);
			foreach (List<FormatToken> tokens in outer)
			{
				Clauses.Add(FormatClause.Create(this, tokens));
			}

			foreach (FormatClause clause in Clauses)
			{
				clause.Adjust();
			}

		}

		public Format IncreaseDecimal()
		{
			FormatParser fp = new FormatParser(Code);
			NumericToken last = null;
			int lastIndex = -1;
			bool dotted = false;
			int i = 0;
			for (i = 0; i < fp.Tokens.Count; i++)
			{
				FormatToken t = fp.Tokens[i];
				if (t is DotToken)
				{
					// Resetting here means only a numeric token after the dot counts as this
					// clause's decimal digits.
					last = null;
					dotted = true;
					continue;
				}
				if (t is ClauseSeparatorToken )
				{
					if (last != null)
					{
						if (dotted)
						{
							last.IncreaseDecimal();
						}
						else
						{
							// Both inserts go to the same index, so the dot lands before the "0",
							// and i skips the two new tokens; "0;0" ends as "0.0;0.0".
							fp.Tokens.Insert(lastIndex + 1, new NumericToken("0"));
							fp.Tokens.Insert(lastIndex + 1, new DotToken());
							i += 2;
						}
					}
					last = null;
					dotted = false;
					continue;
				}
				if (t is NumericToken)
				{
					last = (NumericToken)t;
					lastIndex = i;
					continue;
				}

			}
			if (last != null)
			{
				if (dotted)
				{
					last.IncreaseDecimal();
				}
				else
				{
					fp.Tokens.Insert(lastIndex + 1, new NumericToken("0"));
					fp.Tokens.Insert(lastIndex + 1, new DotToken());
				}
				
			}
			StringBuilder sb = new StringBuilder();
			foreach (FormatToken t in fp.Tokens)
			{
				sb.Append(t.Code);
			}
			return Format.Parse(sb.ToString());
		}

		public Format DecreaseDecimal()
		{
			// A code of one character or none returns this format unchanged.
			if (Code.Length <= 1)
				return this;
			FormatParser fp = new FormatParser(this.Code);
			
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < fp.Tokens.Count; i++)
			{
				FormatToken ft = fp.Tokens[i];
				if (ft is DotToken)
				{
					if (i + 1 < fp.Tokens.Count)
					{
						FormatToken next = fp.Tokens[i + 1];
						if (next is NumericToken)
						{
							NumericToken nt = (NumericToken)next;
							// When only one digit is left, the dot is removed too, so "0.00"
							// becomes "0.0" and then "0".
							if (nt.Value.Length > 1)
							{
								fp.Tokens[i + 1] = new NumericToken(nt.Value.Substring(0, nt.Value.Length - 1));
							}
							else
							{
								fp.Tokens.RemoveAt(i);
								fp.Tokens.RemoveAt(i);
							}
						}
					}
				}
			}

			foreach (FormatToken o in fp.Tokens)
			{
				sb.Append(o.Code);
			}
			return Format.Parse(sb.ToString());
		}

	}
}
