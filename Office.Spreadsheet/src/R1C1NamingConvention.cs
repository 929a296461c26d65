/*
 * Reads and writes cell references in R1C1 form. TryParse and ParseCellReference accept only
 * absolute text such as "R3C2" and turn its one-based numbers into zero-based indexes. GetText and
 * the name methods add one back, bracketing numbers that are not locked. ParseRangeReference works
 * on formula tokens instead: parseReference reads an R part, a C part or both through readPart,
 * taking bracketed distances from separate tokens. It then turns each distance into an index by
 * adding the caller cell's row or column, or 0 when there is no caller.
 */
using System;
using System.Text;
using Office.Spreadsheet.Expressions;
using Office.Spreadsheet.Parsing;
namespace Office.Spreadsheet {
	internal class R1C1NamingConvention : CellNamingConvention {
		/// <summary>
		/// In R1C1 text the row part is written before the column part.
		/// </summary>
		public override bool RowBeforeColumn {
			get { return true; }
		}

		/// <summary>
		/// "R3C2" gives row 2, column 1. Relative forms such as "R[1]C" need a cell to count from
		/// and are not read here.
		/// </summary>
		public override bool TryParse(string s, out CellAddress result) {
			result = default(CellAddress);
			CellReferenceToken token = ParseCellReference(s);
			if (token == null)
				return false;
			result = new CellAddress(token.Row, token.Column);
			return true;
		}

		/// <summary>
		/// "C3" gives column 2; length counts the characters read.
		/// </summary>
		public override bool TryParseColumn(string s, out int columnIndex, out int length) {
			columnIndex = 0;
			length = 0;
			if (string.IsNullOrEmpty(s) || char.ToUpperInvariant(s[0]) != 'C')
				return false;
			int i = 1;
			int number = 0;
			while (i < s.Length && char.IsDigit(s[i])) {
				number = number * 10 + (s[i] - '0');
				i++;
			}
			// i == 1 means no digit followed the C. The number is one-based, so it must lie from 1
			// to Column.MaxIndex + 1; "C3" ends with i = 2, number = 3 and columnIndex = 2. Digits
			// stop at the first other character, and the caller decides whether anything may
			// follow.
			if (i == 1 || number < 1 || number > Column.MaxIndex + 1)
				return false;
			columnIndex = number - 1;
			length = i;
			return true;
		}

		internal override CellReferenceToken ParseCellReference(string text) {
			// Upper-casing lets "r3c2" match. "R1C1" is the shortest valid text, hence the length
			// check.
			text = text.Trim().ToUpperInvariant();
			if (text.Length < 4 || text[0] != 'R')
				return null;
			int c = text.IndexOf('C');
			int row;
			int columnIndex;
			int length;
			// c < 2 demands at least one character between R and C. For "R3C2", c = 2 and the row
			// text is "3".
			if (c < 2 || !int.TryParse(text.Substring(1, c - 1), out row) || row < 1 || row > Row.MaxIndex + 1)
				return null;
			// The column part must reach the end of the text, so "R3C2X" is rejected even though
			// "C2" parses.
			if (!TryParseColumn(text.Substring(c), out columnIndex, out length) || c + length != text.Length)
				return null;
			return new CellReferenceToken(row - 1, true, columnIndex, true);
		}

		public override string GetColumnName(int index, bool locked) {
			return locked ? "C" + (index + 1) : "C[" + (index + 1) + "]";
		}

		public override string GetRowName(int index, bool locked) {
			return locked ? "R" + (index + 1) : "R[" + (index + 1) + "]";
		}

		/// <summary>
		/// Reads references joined by colons. A number after R or C is an absolute (locked) row or
		/// column; a number in brackets, or none, is a distance from the formula's cell.
		/// </summary>
		internal override System.Collections.Generic.List<ReferenceToken> ParseRangeReference(ExpressionParser parser) {
			ReferenceToken first = parseReference(parser);
			if (first == null)
				return null;
			var list = new System.Collections.Generic.List<ReferenceToken> { first };
			// t marks the point after the last reference read. A colon that is not followed by a
			// reference is given back by rewinding to t.
			Token t = parser.CurrentToken;
			while (parser.Has(TokenId.Colon)) {
				ReferenceToken next = parseReference(parser);
				if (next == null) {
					parser.CurrentToken = t;
					break;
				}
				t = parser.CurrentToken;
				list.Add(next);
			}
			return list;
		}

		private ReferenceToken parseReference(ExpressionParser parser) {
			Token start = parser.CurrentToken;
			if (parser.NextTokenType() != TokenId.Identifier) {
				return null;
			}
			string text = parser.Identifier().Value.ToUpperInvariant();
			int position = 0;
			int? rowOffset = null, columnOffset = null;
			bool rowLocked = false, columnLocked = false;
			if (text[0] == 'R')
				rowOffset = readPart(parser, ref text, ref position, out rowLocked);
			// A bracketed row distance uses up the "R" identifier. In "R[1]C[2]", the text is "R"
			// with position 1, so the following unspaced identifier "C" becomes the new text.
			if (rowOffset != null && position == text.Length && text != "" && columnStarts(parser)) {
				text = parser.Identifier().Value.ToUpperInvariant();
				position = 0;
			}
			// In "R2C3" the C part is still in the same text, at position 2.
			if (rowOffset == null || position < text.Length) {
				if (position < text.Length && text[position] == 'C')
					columnOffset = readPart(parser, ref text, ref position, out columnLocked);
			}
			// On leftover characters or with no part read, the parser is rewound to start, undoing
			// any bracket tokens already taken.
			if (position != text.Length || (rowOffset == null && columnOffset == null)) {
				parser.CurrentToken = start;
				return null;
			}
			Cell caller = parser.Caller;
			// With the caller at row index 4, "R[-1]" gives row 3, and "R5" gives 4 whatever the
			// caller.
			int row = rowLocked ? rowOffset.GetValueOrDefault() : (caller == null ? 0 : caller.Row.Index) + rowOffset.GetValueOrDefault();
			int column = columnLocked ? columnOffset.GetValueOrDefault() : (caller == null ? 0 : caller.Column.Index) + columnOffset.GetValueOrDefault();
			if (rowOffset != null && columnOffset != null)
				return new CellReferenceToken(row, rowLocked, column, columnLocked);
			// A row part alone is a whole-row reference and a column part alone a whole-column
			// one, each starting and ending on the same index.
			if (rowOffset != null)
				return new RowReferenceToken(row, rowLocked, row, rowLocked);
			return new ColumnReferenceToken(column, columnLocked, column, columnLocked);
		}

		/// <summary>
		/// After a bracketed row distance the column comes as a name of its own, as in R[1]C[2].
		/// </summary>
		private static bool columnStarts(ExpressionParser parser) {
			Token next = parser.NextToken();
			IdentifierBase id = next as IdentifierBase;
			// A space before the name stops "R[1] C" from being joined into one reference.
			return id != null && !next.AfterSpace && id.Value.Length > 0 && char.ToUpperInvariant(id.Value[0]) == 'C';
		}

		/// <summary>
		/// Reads the R or C at the position and what follows it: digits for an absolute (zero-based)
		/// index, a bracketed distance, or nothing for distance 0.
		/// </summary>
		private static int readPart(ExpressionParser parser, ref string text, ref int position, out bool locked) {
			position++;
			int start = position;
			while (position < text.Length && char.IsDigit(text[position]))
				position++;
			if (position > start) {
				locked = true;
				// Digits give a locked, zero-based index: "R5" becomes 4.
				return int.Parse(text.Substring(start, position - start)) - 1;
			}
			locked = false;
			// A bracket is only looked for when the letter ends the identifier, because the
			// bracket arrives as its own token.
			if (position == text.Length && parser.NextIs(TokenId.LeftSquareBracket)) {
				parser.Has(TokenId.LeftSquareBracket);
				// "[-2]" gives -2.
				int sign = parser.Has(TokenId.Subtraction) ? -1 : 1;
				int distance = sign * parser.ReadInteger();
				if (!parser.Has(TokenId.RightSquareBracket))
					throw new NotSupportedException("]");
				return distance;
			}
			// A bare letter means distance 0, the caller's own row or column.
			return 0;
		}

		/// <summary>
		/// A locked row index 2 is written "R3"; an unlocked one becomes "R[3]", with the value
		/// still plus one.
		/// </summary>
		public override string GetText(CellReferenceToken token) {
			StringBuilder buffer = new StringBuilder();

			buffer.Append("R");
			if (!token.LockRow) buffer.Append('[');
			buffer.Append(token.Row + 1);
			if (!token.LockRow) buffer.Append(']');

			buffer.Append("C");
			if (!token.LockColumn) buffer.Append('[');
			buffer.Append(token.Column + 1);
			if (!token.LockColumn) buffer.Append(']');

			return buffer.ToString();
		}
	}
}
