/*
 * Parser symbol for the '+' character, reporting token type Addition. Create returns a new
 * instance on each call.
 */
using System;

namespace Office.Spreadsheet.Parsing {
    sealed class Addition : Symbol {
        public override char Char() {
            return '+';
        }

        public override Symbol Create() {
            return new Addition();
        }

        public override TokenId Type {
            get { return TokenId.Addition; }
        }
    }
}
