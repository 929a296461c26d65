using System;

namespace Office.Spreadsheet.Parsing
{
  /// <summary>
  /// Lexer symbol for '*'. Create returns a new instance on each call.
  /// </summary>
  internal class Multiply : Symbol
  {
    public override char Char() { return '*'; }

    public override Symbol Create() { return new Multiply(); }

    public override TokenId Type
    {
      get { 
        return TokenId.Multiply; 
      }
    }
  }
}
