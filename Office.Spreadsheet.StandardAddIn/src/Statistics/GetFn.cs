/*
 * Declares a delegate type taking an integer and a double and returning a double.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics {
    delegate double GetFn(int n, double x);
}
