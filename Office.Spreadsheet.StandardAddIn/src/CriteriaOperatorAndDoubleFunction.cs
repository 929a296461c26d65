/*
 * Declares the five comparison operators a criterion can use, and a one-argument double function
 * type.
 */
namespace Office.Spreadsheet.StandardAddIn {
    enum CriteriaOperator {
        Equal,
        GreaterThanOrEqual,
        GreaterThan,
        LessThan,
        LessThanOrEqual
    }
}

namespace Office.Spreadsheet.StandardAddIn.Statistics {
    using Office.Spreadsheet.Extensibility;

    delegate double DoubleFunction(double x);

}
