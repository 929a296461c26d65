/*
 * Names the four ordering comparisons between two values, without equality.
 */
namespace Office.Spreadsheet
{
    internal enum BinaryDoubleOperator
    {
        LessThan,
        LessThanOrEqual,
        GreaterThan,
        GreaterThanOrEqual
    }
}
