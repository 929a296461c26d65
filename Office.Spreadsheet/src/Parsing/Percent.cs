using System;


namespace Office.Spreadsheet.Parsing
{
  /// <summary>
  /// Lexer symbol for the '%' character, typed as TokenId.Percent.
  /// </summary>
  internal class Percent : Symbol

  {
    public override char Char() { return '%'; }

    public override Symbol Create() { return new Percent(); }

    public override TokenId Type
    {
      get
      {
        return TokenId.Percent;
      }
    }
  }
}
