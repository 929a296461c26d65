/*
 * A token that carries a string in two forms: Value for use, and the second constructor argument,
 * which ToString returns instead of Value.
 */
using System;

namespace Office.Spreadsheet.Parsing {
    internal sealed class ExplicitString : Token {
        public readonly string Value;
        private readonly string OriginalValue;

        public ExplicitString(string s, string originalValue) {
            Value = s;
            OriginalValue = originalValue;
        }

        public override string ToString() {
            return OriginalValue;
        }

        public override TokenId Type {
            get { return TokenId.ExplicitString; }
        }
    }
}
