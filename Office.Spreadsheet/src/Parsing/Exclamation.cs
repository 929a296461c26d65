/*
 * Lexer symbol for '!' that yields the Exclamation token; Create returns a new instance.
 */
using System;

namespace Office.Spreadsheet.Parsing
{
  class Exclamation : Symbol
  {
    public override TokenId Type 
    {
      get { return TokenId.Exclamation; }
    }

    public override char Char() { return '!'; }
    public override Symbol Create() { return new Exclamation(); }
  }
}
