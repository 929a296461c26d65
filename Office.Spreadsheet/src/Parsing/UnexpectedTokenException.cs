using System;
using System.CodeDom;

namespace Office.Spreadsheet.Parsing {
  class UnexpectedTokenException : ApplicationException {
    public readonly TokenId  Expected;
    public readonly CodeLinePragma Pragma;
    internal readonly Token Actual;

    internal UnexpectedTokenException(CodeLinePragma pragma, TokenId expected, Token actual)
      : base("\n" + pragma + getMessage(expected, actual)) {
      Pragma = pragma;
      Expected = expected;
      Actual = actual;
    }

    internal UnexpectedTokenException(CodeLinePragma pragma, TokenId expected, Token actual, Exception e)
      : base("\n" + pragma + getMessage(expected, actual), e) {
      Pragma = pragma;
      Expected = expected;
      Actual = actual;
    }

    static String getMessage(TokenId expected, Token actual) {
      string message = ": Unexpected token, expected = " + expected + ", actual = ";
      // A null actual token means input ran out, so the message says end of file; otherwise it
      // shows the token followed by its runtime type name in parentheses.
      if (actual != null) {
        message += actual + "(" + actual.GetType().Name + ")";
      } else {
        message += "end of file";
      }
      return message;
    }

    public string VSMessage {
      get {
        return getMessage(Expected, Actual);
      }
    }

    /// <summary>
    /// Rebuilds the text without the leading newline and appends the inner exception on its own
    /// line when there is one.
    /// </summary>
    public override string ToString() {
      string stre = Pragma.ToString() + ": Unexpected token, expected = " + Expected + ", actual = " + (Actual != null ? Actual.ToString() : "end of file");
      if (InnerException != null) {
        stre += "\n" + InnerException;
      }
      return stre;
    }
  }
}
