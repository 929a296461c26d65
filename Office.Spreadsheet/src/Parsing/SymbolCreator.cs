/*
 * Lexer rule that recognizes one single-character symbol and creates its token.
 */
using System;

using Office.Spreadsheet.Functions;
using Office.Spreadsheet.Expressions;
using Office.Spreadsheet.AnalysisToolPak;
namespace Office.Spreadsheet.Parsing {
	class SymbolCreator : TokenCreator {
		readonly Symbol Symbol;
		readonly char match;
		public SymbolCreator(Symbol s) {
			Symbol = s;
			match = Symbol.Char();
		}

		public override int MatchSize() {
			return 1;
		}

		public override char[] FirstChars() {
			return new char[] { match };
		}

		/// <summary>
		/// Compares only the character at the lexer's current position and returns null when it
		/// differs.
		/// </summary>
		public override Token Match(Lexer l) {
			if (l[l.Position] == match) {
				return Symbol.Create();
			}
			return null;
		}
	}
}
