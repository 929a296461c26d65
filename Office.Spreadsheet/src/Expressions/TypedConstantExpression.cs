/*
 * Constant expression that carries a typed value together with the exact text it was parsed from.
 * GetText returns that stored text instead of formatting the value, so a formula keeps its
 * original spelling when written back.
 */
namespace Office.Spreadsheet.Expressions
{
  internal class TypedConstantExpression<T> : ConstantExpression
  {
    readonly string originalString;

    public TypedConstantExpression(string originalString, T value)
    {
      this.originalString = originalString;
      _value = value;
    }

    public string OriginalString
    {
      get { return originalString; }
    }

    public override string GetText(TextContext context)
    {
      return OriginalString;
    }

    readonly T _value;
    public T TypedValue
    {
      get { return _value; }
    }

    public override object Value
    {
      get { return TypedValue; }
    }

  }
}
