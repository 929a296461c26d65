/*
 * Models one semicolon-separated section of a number format: its format items, an optional color,
 * a flag that drops the minus sign, and a predicate that picks which values the section handles.
 * Create builds a clause from tokens, letting each clause token apply itself, and Parse builds one
 * from raw text. The owner must add every clause to its Clauses list before calling Adjust,
 * because Adjust reads the clause's position and the clause count there.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Office.Core.Formatting;

namespace Office.Core
{
	internal class FormatClause
	{
		private readonly List<FormatItem> formats = new List<FormatItem>();

		private readonly Format Owner;

		private FormatClause(Format owner)
		{
			Owner = owner;
		}

		private System.Predicate<double> predicate;

		public bool Matches(double d)
		{
			return predicate(d);
		}

		public System.Predicate<double> Predicate
		{
			get { return predicate; }
			set { predicate = value; }
		}

		internal static FormatClause Create(Format owner, List<Office.Core.Formatting.FormatToken> tokens)
		{
			FormatClause result = new	FormatClause(owner);
			foreach (Office.Core.Formatting.FormatToken token in tokens)
			{
				if (token is Office.Core.Formatting.ClauseFormatToken)
				{
					((Office.Core.Formatting.ClauseFormatToken) token).Apply(result);
				}
			}
			return result;
		}
		
		internal System.Nullable<System.Windows.Media.Color> color;
		internal bool suppressMinus;
		private bool elapsedTime;

		internal static FormatClause Parse(Format owner, string s)
		{
			FormatClause result = new	FormatClause(owner);
			// The currency bracket is replaced first, so it is not taken for the leading element.
			const string currency = "[$$-409]";
			s = s.Replace(currency, "$");
			// Only a bracket at the very start is read; later brackets stay in the text passed to
			// SetFormats.
			if (s[0] == '[')
			{
				int j = s.IndexOf(']', 1);
				// Because j must be greater than 1, there has to be at least one character inside
				// the brackets, so "[]" and a missing ']' both throw NotSupportedException.
				if (j > 1)
				{
					string elem = s.Substring(0, j + 1);
					string inner = elem.Substring(1, elem.Length - 2);
					switch (inner.ToLower())
					{
						case "h":
						case "m":
						case "s":
							result.elapsedTime = true;
							break;
						// Unrecognised bracket contents, including mm and ss, are stripped without
						// effect.
						default:
							switch (inner.ToLower())
							{
								case "red":
									result.color = new System.Nullable<System.Windows.Media.Color>(System.Windows.Media.Colors.Red);
									break;
								case "black":
									result.color = new System.Nullable<System.Windows.Media.Color>(System.Windows.Media.Colors.Black);
									break;
								case "blue":
									result.color = new System.Nullable<System.Windows.Media.Color>(System.Windows.Media.Colors.Blue);
									break;
								case "cyan":
									result.color = new System.Nullable<System.Windows.Media.Color>(System.Windows.Media.Colors.Cyan);
									break;
								case "green":
									result.color = new System.Nullable<System.Windows.Media.Color>(System.Windows.Media.Colors.Green);
									break;
								case "magenta":
									result.color = new System.Nullable<System.Windows.Media.Color>(System.Windows.Media.Colors.Magenta);
									break;
								case "white":
									result.color = new System.Nullable<System.Windows.Media.Color>(System.Windows.Media.Colors.White);
									break;
								case "yellow":
									result.color = new System.Nullable<System.Windows.Media.Color>(System.Windows.Media.Colors.Yellow);
									break;
								//	Ignored
								case "mm":
								case "ss":
									break;
							}
							break;
					}
					s = s.Substring(elem.Length, s.Length - elem.Length);
				}
				else
				{
					throw new System.NotSupportedException();
				}
			}
			result.SetFormats(s);
			return result;
		}

		private void SetFormats(string s)
		{
			// Each part after an underscore contributes its first character as an invisible item
			// and the rest as a standard item; for example, "0_)" yields a standard "0" and an
			// invisible ")".
			string[] subs = s.Split('_');
			if (subs[0].Length > 0)
			{
				formats.Add(new StandardFormatItem(subs[0]));
			}
			foreach (string sub in subs)
			{
				if (sub != subs[0])
				{
					formats.Add(new InvisibleTextFormatItem(sub[0].ToString()));
					if (sub.Length - 1 > 0)
					{
						formats.Add(new StandardFormatItem(sub.Substring(1, sub.Length - 1)));
					}
				}
			}
		}

		internal object Format(double d)
		{
			// This flag is set on the negative section, so -5 reaches the items as 5.
			if (this.suppressMinus)
			{
				d = -d;
			}
			// A single item's result is returned as is instead of being wrapped in a
			// CompositeFormattedValue.
			if (formats.Count == 1)
			{
				return formats[0].Format(d);
			}
			else
			{
				List<object> os = new List<object>();
				foreach (FormatItem p in formats)
				{
					os.Add(p.Format(d));
				}
				return new CompositeFormattedValue(os);
			}
		}

		internal void Adjust()
		{
			// With two clauses, as in "0;(0)", the first takes d >= 0 and the second takes the
			// rest with the minus dropped. With three or more, the clauses cover positive,
			// negative and zero in that order, and a fourth accepts any value.
			switch (Index)
			{
				case 0:
					switch (Owner.Clauses.Count)
					{
						case 1:
							Predicate = delegate { return true; };
							break;
						case 2:
							Predicate = delegate(double d) { return d >= 0; };
							break;
						default:
							Predicate = delegate(double d) { return d > 0; };
							break;
					}
					break;
				case 1:
					suppressMinus = true;
					if (Owner.Clauses.Count == 2)
					{
						Predicate = delegate { return true; };
					}
					else
					{
						Predicate = delegate(double d) { return d < 0; };
					}
					break;
				case 2:
					Predicate = delegate(double d) { return d == 0; };
					break;
				case 3:
					Predicate = delegate { return true; };
					break;
			}
		}

		private int Index
		{
			get
			{
				// IndexOf compares references because Equals is not overridden; a clause missing
				// from its owner's list gets -1, and Adjust then leaves its predicate unset.
				return Owner.Clauses.IndexOf(this);
			}
		}

		public bool ElapsedTime
		{
			get
			{
				return elapsedTime;
			}

		}

		internal void AddStandardFormatItem(string Code)
		{
			// Consecutive standard codes are merged into one item, so adding "#" then ",0" gives a
			// single item "#,0".
			if ((formats.Count == 0) || (!(formats[formats.Count - 1] is StandardFormatItem)))
			{
				formats.Add(new StandardFormatItem(Code));
			}
			else
			{
				StandardFormatItem sf = (StandardFormatItem)formats[formats.Count - 1];
				sf.format += Code;
			}
		}

		internal void AddInvisibleFormatItem(string p)
		{
			formats.Add(new InvisibleTextFormatItem(p));
		}

		internal void AddRepeatFormatItem(char c)
		{
			formats.Add(new RepeatTextFormatItem(c));
		}

	}

}
