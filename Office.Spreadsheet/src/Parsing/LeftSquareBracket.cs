/*
 * Two parser symbol classes: LeftSquareBracket stands for the single character '[', and
 * GreaterThanOrEqual, an MCSymbol, for the two-character text ">=". Each reports its text and
 * token id and makes a fresh instance of its own type through Create.
 */
using System;
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Parsing {
    internal class LeftSquareBracket : Symbol
    {
        public override char Char()
        {
            return '[';
        }

        public override Symbol Create()
        {
            return new LeftSquareBracket();
        }

        public override TokenId Type
        {
            get
            {
                return TokenId.LeftSquareBracket;
            }
        }
    }

    internal class GreaterThanOrEqual : MCSymbol
    {
        public override string String()
        {
            return ">=";
        }

        public override MCSymbol Create()
        {
            return new GreaterThanOrEqual();
        }


        public override TokenId Type
        {
            get
            {
                return TokenId.GreaterThanOrEqual;
            }
        }
    }
}
