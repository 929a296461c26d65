using System;
using System.Collections.Generic;
using Office.Spreadsheet;

namespace Office.Spreadsheet.Extensibility
{
    /// <summary>
    /// Converts percent strings to values (like 30.5% => 0.305)
    /// </summary>
    public class AllowPercentToDoubleConverter : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            if (data.Value is string && data.TargetType == typeof(double))
            {
                var val = (string)data.Value;
                val = val.Trim();
                // The length check rejects "%" alone. A string that fails to parse leaves the data
                // unconverted, so "30.5%" gives 0.305 and "abc%" passes through.
                if (val.EndsWith("%") && val.Length > 1)
                {
                    val = val.Substring(0, val.Length - 1);
                    double dblVal;
                    if (double.TryParse(val, out dblVal))
                    {
                        data.Result = (dblVal / 100.0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Class that represents the errors to zero argument conversion attribute
    /// </summary>
    public class TreatErrorsAsZeroAttribute : ParameterConverterAttribute
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public TreatErrorsAsZeroAttribute()
        {
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public TreatErrorsAsZeroAttribute(ReferenceOption refMode)
            : base(refMode)
        {
        }

        internal override void Convert(ConversionData data)
        {
            // Any error value, of any kind, becomes 0.0 for a double target.
            if (data.TargetType == typeof(double) && data.Value is Error)
            {
                data.Result = 0.0;
            }
        }
    }

    /// <summary>
    /// Class that represents the range to double array convertion parameter
    /// </summary>
    public class RangeToDoubleArrayConverterAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            if (data.Value is IRange && data.TargetType == typeof(double[]))
            {
                data.Result = RangeToDoubleArray((IRange)data.Value);
            }
        }

        /// <summary>
        /// Converts a IRange to double[]
        /// </summary>
        /// <param name="range">Input</param>
        /// <returns>Converted input</returns>
        public static double[] RangeToDoubleArray(IRange range)
        {
            // Only cells that hold doubles are kept. Text, booleans and errors are dropped, so the
            // result can be shorter than the range.
            List<double> res = new List<double>();
            object value;
            foreach (ICell cell in range.GetNonEmptyCells())
            {
                value = cell.Value;
                if (value is double)
                {
                    res.Add((double)value);
                }
            }

            double[] arr = new double[res.Count];
            res.CopyTo(arr);
            return arr;
        }

        /// <summary>
        /// Converts IRange to a double[] without any SUBTOTAL function
        /// </summary>
        /// <param name="range">Input</param>
        /// <returns>Converted input</returns>
        public static double[] RangeToDoubleArrayNoSubTotal(IRange range)
        {
            List<double> res = new List<double>();
            object value;
            foreach (ICell cell in range.GetNonEmptyCells())
            {
                value = cell.Value;
                // Cells whose formulas contain SUBTOTAL are skipped so nested subtotals are not
                // counted twice.
                if (value is double && !HasSubTotal(cell))
                {
                    res.Add((double)value);
                }
            }

            double[] arr = new double[res.Count];
            res.CopyTo(arr);
            return arr;
        }

        private static bool HasSubTotal(ICell cell)
        {
            return cell.ContainsFunction("SUBTOTAL");
        }
    }

    /// <summary>
    /// Class that represents the double to integer convertion argument attribute
    /// </summary>
    public class AllowDoubleToIntegerConversionAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            // For an int? target a double still converts, but a null value is left for other
            // converters.
            if ((data.TargetType == typeof(int) || data.TargetType == typeof(int?)) && data.Value is double)
            {
                // The cast truncates toward zero, so 3.7 becomes 3. Values outside the int range
                // give an unspecified result in an unchecked context.
                data.Result = (int)(double)data.Value;
            }
        }
    }
}
