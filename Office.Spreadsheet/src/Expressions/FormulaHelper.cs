/*
 * Reads the localized argument separator from the string table once, in the static constructor,
 * and maps it to its token id. Only a comma or a semicolon is accepted; any other first character
 * makes type initialization fail with NotSupportedException.
 */
using System;
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Expressions
{
  internal static class FormulaHelper
  {
    public static readonly Char FormulaArgumentSeparatorLocalized; 
    public static readonly TokenId FormulaArgumentSeparatorIdLocalized;

    static FormulaHelper()
    {
      string formulaSeparator = StringTable.FormulaSeparator;
      FormulaArgumentSeparatorLocalized = formulaSeparator[0];

      switch (FormulaArgumentSeparatorLocalized)
      {
        case ',': FormulaArgumentSeparatorIdLocalized = TokenId.Coma; break;
        case ';': FormulaArgumentSeparatorIdLocalized = TokenId.SemiColon; break;
        default: throw new NotSupportedException();
      }
    }
  }
}
