/*
 * Compares cell values numerically. Each public entry first checks every operand with
 * CellHelper.IsDoubleValue, converts with CellHelper.DoubleValue and then compares the doubles.
 * ToBinaryDoubleOperator maps validation operators onto the four orderings that Evaluate supports.
 */
using System;
using Office.Core;

namespace Office.Spreadsheet
{
    internal static class OperatorEvaluator
    {
        public static bool Evaluate(object value1, object value2, BinaryDoubleOperator op)
        {
            // Any operand that is not numeric makes the comparison false rather than an error.
            if(!CellHelper.IsDoubleValue(value1))
                return false;

            if (!CellHelper.IsDoubleValue(value2))
                return false;

            double d1 = CellHelper.DoubleValue(value1);
            double d2 = CellHelper.DoubleValue(value2);

            return Evaluate(d1, d2, op);
        }

        /// <summary>
        /// Only the four ordering operators are handled; any other BinaryDoubleOperator value
        /// throws NotSupportedException.
        /// </summary>
        static bool Evaluate(double d1, double d2, BinaryDoubleOperator op)
        {
            switch (op)
            {
                case BinaryDoubleOperator.LessThan:
                    return (d1 < d2);

                case BinaryDoubleOperator.LessThanOrEqual:
                    return (d1 <= d2);

                case BinaryDoubleOperator.GreaterThan:
                    return (d1 > d2);

                case BinaryDoubleOperator.GreaterThanOrEqual:
                    return (d1 >= d2);
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Maps only the four ordering operators; every other DataValidationOperator throws
        /// NotSupportedException, so callers must route the remaining operators elsewhere.
        /// </summary>
        public static BinaryDoubleOperator ToBinaryDoubleOperator(DataValidationOperator @operator)
        {
            switch (@operator)
            {
                case DataValidationOperator.GreaterThan:
                    return BinaryDoubleOperator.GreaterThan;

                case DataValidationOperator.GreaterThanOrEqual:
                    return BinaryDoubleOperator.GreaterThanOrEqual;

                case DataValidationOperator.LessThan:
                    return BinaryDoubleOperator.LessThan;

                case DataValidationOperator.LessThanOrEqual:
                    return BinaryDoubleOperator.LessThanOrEqual;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Inclusive at both ends: value 5 with bounds 5 and 10 gives true. A minimum above the
        /// maximum makes every value false, and so does any non-numeric argument.
        /// </summary>
        internal static bool IsBetween(object value, object minimun, object maximum)
        {
            if (!CellHelper.IsDoubleValue(value))
                return false;

            if (!CellHelper.IsDoubleValue(minimun))
                return false;

            if (!CellHelper.IsDoubleValue(maximum))
                return false;

            double d1 = CellHelper.DoubleValue(value);
            double d2 = CellHelper.DoubleValue(minimun);
            double d3 = CellHelper.DoubleValue(maximum);
            return (d1 >= d2 && d1 <= d3);
        }
        /// <summary>
        /// Identical references and two nulls are equal, and a single null is not. Two numeric
        /// values compare as doubles, so 2 and 2.0 match if both pass IsDoubleValue. Any other
        /// pair, such as two different strings, throws NotSupportedException.
        /// </summary>
        public static bool AreEqual(object value1, object value2)
        {
            if (value1 == value2)
                return true;
            if (value1 == null && value2 == null)
                return true;
            if (value1 == null || value2 == null)
                return false;

            if (CellHelper.IsDoubleValue(value1) && CellHelper.IsDoubleValue(value2))
            {
                double d1 = CellHelper.DoubleValue(value1);
                double d2 = CellHelper.DoubleValue(value2);
                return d1 == d2;
            }
            throw new NotSupportedException();
        }
    }
}
