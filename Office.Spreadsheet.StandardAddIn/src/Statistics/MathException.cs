namespace Office.Spreadsheet.StandardAddIn.Statistics {
  using System;
  /// <summary>
  /// this exception is thrown when the solver can not
  /// find a solution.
  /// </summary>
  class MathException : ApplicationException {
    /// <summary>
    /// Carries no message, so callers can tell failures apart only by type.
    /// </summary>
    public MathException() { }
  }
}
