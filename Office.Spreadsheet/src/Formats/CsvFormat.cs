/*
 * Text format whose separator is a comma.
 */
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet.Formats
{
  public sealed class CsvFormat : TextFormat
  {
    protected override char Separator
    {
      get { return ','; }
    }
  }
}
