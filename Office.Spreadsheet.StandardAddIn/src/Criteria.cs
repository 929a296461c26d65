/*
 * Parses a criteria string such as ">=5" or "=abc" into a comparison operator and an anchor value,
 * then tests cell values against it. The constructor strips the one- or two-character operator
 * prefix. It stores the rest as a double when it parses as one, otherwise as text. Matches chooses
 * numeric or text comparison from the anchor's type.
 */
namespace Office.Spreadsheet.StandardAddIn {
  using System;

  class Criteria {
    readonly object AnchorValue;
    readonly CriteriaOperator op;
    /// <summary>
    /// The unparsed input, prefix included; Matches compares string values against it when the
    /// anchor is numeric.
    /// </summary>
    readonly string originalString;

    public Criteria(string s) {
      originalString = s;

      // The second character decides between the two forms: "<=10" gives LessThanOrEqual and "<10"
      // gives LessThan, and both leave "10" as the anchor text.
      switch (s[0]) {
        case '>':
          if (s[1] == '=') {
            op = CriteriaOperator.GreaterThanOrEqual;
            s = s.Substring(2);
          } else {
            op = CriteriaOperator.GreaterThan;
            s = s.Substring(1);
          }
          break;
        case '<':
          if (s[1] == '=') {
            op = CriteriaOperator.LessThanOrEqual;
            s = s.Substring(2);
          } else {
            op = CriteriaOperator.LessThan;
            s = s.Substring(1);
          }
          break;
        case '=':
          op = CriteriaOperator.Equal;
          s = s.Substring(1);
          break;
        case '~':
          throw new NotImplementedException();
      }

      double d;
      // Numeric text becomes a double anchor, e.g. ">=2.5" stores 2.5; anything else is kept as
      // the remaining text.
      if (Double.TryParse(s, out d)) {
        AnchorValue = d;
      } else {
        AnchorValue = s;
      }
    }

    public bool Matches(object value) {
      // int and bool cell values are widened to double, with true as 1 and false as 0, so ">0"
      // matches a TRUE cell.
      if (AnchorValue is double) {
        double wert = (double)AnchorValue;
        double value2;
        if (value is double) {
          value2 = (double)value;
        } else if (value is int) {
          value2 = (int)value;
        } else if (value is bool) {
          if ((bool)value)
            value2 = 1;
          else
            value2 = 0;
        } else if ((value is string) && originalString == (string)value) {
          // A string cell matches a numeric anchor only when it equals the whole criteria string,
          // prefix included, e.g. the text "=5" for the criteria "=5"; values of any other type,
          // null included, never match.
          return true;
        } else {
          return false;
        }
        switch (op) {
          case Office.Spreadsheet.StandardAddIn.CriteriaOperator.Equal:
            return value2 == wert;
          case Office.Spreadsheet.StandardAddIn.CriteriaOperator.GreaterThanOrEqual:
            return value2 >= wert;
          case Office.Spreadsheet.StandardAddIn.CriteriaOperator.GreaterThan:
            return value2 > wert;
          case Office.Spreadsheet.StandardAddIn.CriteriaOperator.LessThan:
            return value2 < wert;
          case Office.Spreadsheet.StandardAddIn.CriteriaOperator.LessThanOrEqual:
            return value2 <= wert;
          default:
            throw new NotImplementedException();
        }
      } else if (AnchorValue is string) {
        string wert = (string)AnchorValue;
        // Text anchors support only equality, compared case-insensitively, and a null cell is
        // compared as an empty string.
        string value2 = "";
        if (value != null)
          value2 = value.ToString();
        switch (op) {
          case Office.Spreadsheet.StandardAddIn.CriteriaOperator.Equal:
            return String.Compare(value2, wert, true) == 0;
          default:
            throw new NotImplementedException();
        }
      } else {
        throw new NotImplementedException();
      }
    }
  }
}
