/*
 * Holds a numeric literal from a formula together with the text it was parsed from.
 */
namespace Office.Spreadsheet.Expressions {
  internal class DoubleConstantExpression : ConstantExpression {
    private readonly string originalString;
    private readonly double _value;

    public DoubleConstantExpression(string originalString, double value) {
      this.originalString = originalString;
      _value = value;
    }

    public string OriginalString {
      get { return originalString; }
    }

    /// <summary>
    /// Returns the source text rather than formatting the number, so a literal written as 1.50 is
    /// shown back as 1.50, not 1.5.
    /// </summary>
    public override string GetText(TextContext context) {
      return OriginalString;
    }

    public double DoubleValue {
      get {
        return _value;
      }
    }

    public override object Value {
      get {
        return DoubleValue;
      }
    }
  }
}
