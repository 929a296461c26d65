/*
 * Lexer symbol for '&' that yields the Concatenate token; Create returns a new instance.
 */
using System;

namespace Office.Spreadsheet.Parsing
{
  internal class Concatenate : Symbol
  {
    public override char Char() { return '&'; }

    public override Symbol Create() { return new Concatenate(); }

    public override TokenId Type
    {
      get
      {
        return TokenId.Concatenate;
      }
    }
  }
}
