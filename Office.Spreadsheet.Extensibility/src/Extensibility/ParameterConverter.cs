using System;
using System.Collections.Generic;
using System.Reflection;
using Office.Spreadsheet;

namespace Office.Spreadsheet.Extensibility
{
    /// <summary>
    /// Base class for parameter converter attributes
    /// </summary>
    public abstract class ParameterConverterAttribute : Attribute,
                                                        IParameterConverter,
                                                        IParameterConverterProvider
    {
        #region private fields

        /// <summary>
        /// Defaults to accepting both direct arguments and cell references; only the protected
        /// constructor taking a ReferenceOption changes it.
        /// </summary>
        private readonly ReferenceOption _refMode = ReferenceOption.ArgumentOrReference;

        #endregion

        #region initialization methods

        protected ParameterConverterAttribute()
        {
        }

        protected ParameterConverterAttribute(ReferenceOption refMode)
        {
            _refMode = refMode;
        }

        #endregion

        #region abstract methods

        internal abstract void Convert(ConversionData data);

        #endregion

        #region private methods

        /// <summary>
        /// Yields a cell's contents unless the mode is ArgumentOnly, and a direct value unless the
        /// mode is ReferenceOnly; returns false with a null result when the mode rejects the kind
        /// of input.
        /// </summary>
        private bool TryGetValue(object value, out object result)
        {
            if (value is ICell && _refMode != ReferenceOption.ArgumentOnly)
            {
                result = ((ICell)value).Value;
                return true;
            }
            if (!(value is ICell) && _refMode != ReferenceOption.ReferenceOnly)
            {
                result = value;
                return true;
            }

            result = null;
            return false;
        }

        #endregion

        #region interface methods

        /// <summary>
        /// Explicit implementation so the pipeline reaches the internal abstract Convert through
        /// the public interface. Convert sees a cell's contents, and is skipped for the kind of
        /// input that the reference mode rejects.
        /// </summary>
        void IParameterConverter.Convert(ConversionData data)
        {
            object source = data.Value;
            object value;
            if (!TryGetValue(source, out value))
                return;
            data.Value = value;
            Convert(data);
            data.Value = source;
        }

        /// <summary>
        /// The attribute is its own converter, so one instance serves as both provider and
        /// converter.
        /// </summary>
        public IParameterConverter GetConverter()
        {
            return this;
        }

        #endregion
    }


    /// <summary>
    /// Class that represents the no string to double argument conversion attribute
    /// </summary>
    public class NoStringToDoubleConversionAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            // Setting Error stops a CompositeArgumentConverter chain, so a string never reaches a
            // later string-to-double converter in the same chain.
            if (data.Value is string && data.TargetType == typeof(double))
            {
                data.Error = Errors.ValueError;
            }
        }
    }

    /// <summary>
    /// Class that represents the IgnoreStrings attribute that instructs the processing pipeline to ignore strings
    /// </summary>
    public class IgnoreStringsAttribute : ParameterConverterAttribute
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public IgnoreStringsAttribute()
        {
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public IgnoreStringsAttribute(ReferenceOption refMode)
            : base(refMode)
        {
        }

        internal override void Convert(ConversionData data)
        {
            // Assigning on every call also clears Ignore when the value is not a string; the
            // setter marks a change only if the flag actually flips.
            data.Ignore = data.Value is string;
        }
    }

    /// <summary>
    /// A converter that does nothing, leaving the data unconverted and unsuccessful.
    /// </summary>
    internal sealed class CanonicalArgumentConverter : IParameterConverter
    {
        private static readonly CanonicalArgumentConverter instance = new CanonicalArgumentConverter();

        public CanonicalArgumentConverter()
        {
        }

        public static CanonicalArgumentConverter Instance
        {
            get
            {
                return instance;
            }
        }

        #region IParameterConverter Members

        public void Convert(ConversionData data)
        {
        }

        #endregion
    }

    /// <summary>
    /// Class that represents the null to zero argument conversion attribute
    /// </summary>
    public class TreatNullsAsZeroAttribute : ParameterConverterAttribute
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public TreatNullsAsZeroAttribute()
        {
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public TreatNullsAsZeroAttribute(ReferenceOption refMode)
            : base(refMode)
        {
        }

        internal override void Convert(ConversionData data)
        {
            // Only a null source value for a double target becomes 0.0; other types fall through
            // to later converters.
            if (data.TargetType == typeof(double) && data.Value == null)
            {
                data.Result = 0.0;
            }
        }
    }

    /// <summary>
    /// Treats the first row of an array of DateTime values as a single dimensional array of DateTime objects. This avoids to have
    /// users to enter array data in the worksheet into the DateTime[,] object even if they only need to have a single dimensional array.
    /// </summary>
    public class TreatArrayValueColumnAsDateTimeArrayAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            if (data.TargetType == typeof(DateTime[]) && data.Value is IArray)
            {
                var arr = (IArray)data.Value;
                // Only the first row is read, so a 3x4 array yields 4 dates and rows 1 and 2 are
                // dropped.
                var singleDimensionalArray = new DateTime[arr.ColumnCount];
                for (int i = 0; i < singleDimensionalArray.Length; i++)
                {
                    // The cast throws InvalidCastException if a cell holds anything other than a
                    // boxed DateTime, such as a double serial number.
                    singleDimensionalArray[i] = (DateTime)arr[0, i];
                }
                data.Result = singleDimensionalArray;
            }
        }
    }

    /// <summary>
    /// Represents the range as an enumeration of its non-empty cell values instead of IRange
    /// </summary>
    public class TreatRangeAsEnumerableObjectAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            if (data.TargetType == typeof(IEnumerable<object>))
            {
                var range = data.Value as IRange;
                if (range != null)
                {
                    // The sequence is lazy, so cells are read when the function enumerates it, not
                    // at conversion time.
                    data.Result = GetRangeValuesEnumerator(range);
                }
            }
        }

        private static IEnumerable<object> GetRangeValuesEnumerator(IRange range)
        {
            foreach (ICell cell in range.GetNonEmptyCells())
            {
                // A cell returned by GetNonEmptyCells can still hold a null value; it is skipped
                // too.
                if (cell.Value != null)
                {
                    yield return cell.Value;
                }
            }
        }
    }

    /// <summary>
    /// Class that represents the boolean to double argument conversion attribute
    /// </summary>
    public class TreatBooleansAsDoubleAttribute : ParameterConverterAttribute
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public TreatBooleansAsDoubleAttribute()
        {
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public TreatBooleansAsDoubleAttribute(ReferenceOption refMode)
            : base(refMode)
        {
        }

        internal override void Convert(ConversionData data)
        {
            if (data.TargetType == typeof(double) && data.Value is bool)
            {
                // Follows spreadsheet arithmetic: TRUE becomes 1.0 and FALSE becomes 0.0.
                data.Result = (bool)data.Value ? 1.0 : 0.0;
            }
        }
    }

    /// <summary>
    /// Class that represenet the complex convertion parameter
    /// </summary>
    public class AllowToComplexConversionAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            // When the target is Complex, anything not handled below ends in #NUM!, so this
            // converter ends the chain for that target.
            if (data.TargetType == typeof(Complex))
            {
                if (data.Value is Complex)
                {
                    data.Result = data.Value;
                    return;
                }
                if (data.Value is string)
                {
                    var s = (string)data.Value;
                    Complex res;
                    // A string that fails to parse falls through to the double check and then to
                    // #NUM!.
                    if (Complex.TryParse(s, out res))
                    {
                        data.Result = res;
                        return;
                    }
                }

                if (data.Value is double)
                {
                    data.Result = new Complex((double)data.Value, 0);
                    return;
                }

                data.Error = Errors.NumError;
            }
        }
    }

    /// <summary>
    /// Class that represents the double to DateTime convert parameter attribute
    /// </summary>
    public class AllowDoubleToDateTimeConversionAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            if (data.TargetType == typeof(DateTime) && data.Value is double)
            {
                double d = (double)data.Value;
                // Uses the workbook so its own date origin (1900 or 1904) decides the
                // serial-number mapping.
                data.Result = data.Workbook.DoubleToDateTime(d);
            }
        }
    }

    /// <summary>
    /// Class that represents the cell to range argument convertion attribute
    /// </summary>
    public class AllowCellToRangeConversionAttribute : Attribute, IParameterConverter, IParameterConverterProvider
    {
        #region IParameterConverter Members

        /// <summary>
        /// Converts the source data.
        /// </summary>
        /// <param name="data"></param>
        public void Convert(ConversionData data)
        {
            // Any target type that IArray is assignable to accepts a single cell, which is wrapped
            // as a one-cell range.
            if (typeof(IArray).IsAssignableFrom(data.TargetType) && data.Value is ICell)
            {
                data.Result = ((ICell)data.Value).ToRange();
            }
        }

        #endregion

        #region IParameterConverterProvider Members

        /// <summary>
        /// Returns the converter for the parameter converter provider
        /// </summary>
        /// <returns></returns>
        public IParameterConverter GetConverter()
        {
            return this;
        }

        #endregion
    }

    /// <summary>
    /// Treats nulls and 0.0 as false
    /// </summary>
    public class TreatZeroEmptyAsFalseAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            // Only null and doubles are handled; for example 2.5 becomes true and 0.0 becomes
            // false, while strings and booleans pass through unchanged.
            if (data.TargetType == typeof(bool))
            {
                object obj = data.Value;
                if (obj == null)
                {
                    data.Result = false;
                    return;
                }
                if (obj is double)
                {
                    data.Result = (double)obj != 0.0;
                    return;
                }
            }
        }
    }
}
