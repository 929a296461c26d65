using System;
using System.Collections.Generic;
using System.Reflection;
using Office.Spreadsheet;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.Extensibility
{
    /// <summary>
    /// Per-parameter metadata read once by reflection: the converter chain, the params flag,
    /// context flags and the default value.
    /// </summary>
    internal class ParameterConversionData
    {
        #region public fields and properties

        /// <summary>
        /// Set only when an OptionalAttribute is present; otherwise it stays null and
        /// HasDefaultValue stays false.
        /// </summary>
        public object DefaultValue;
        public bool HasDefaultValue;
        public readonly bool IsParams;
        public readonly Type ParameterType;
        public readonly bool IsWorksheetContext;
        public readonly bool IsCellContext;

        #endregion

        #region private fields and properties

        private readonly IParameterConverter _converter;

        #endregion

        #region initialization methods

        public ParameterConversionData(ParameterInfo parameter)
        {
            _converter = getConverterImp(parameter);
            IsParams = IsParameterParams(parameter);
            ParameterType = parameter.ParameterType;
            // Only attributes declared directly on the parameter count, because inherit is false.
            IsWorksheetContext = parameter.GetCustomAttributes(typeof(WorksheetContextAttribute), false).Length > 0;
            IsCellContext = parameter.GetCustomAttributes(typeof(CellContextAttribute), false).Length > 0;
            SetDefaultValueImp(parameter);
        }

        #endregion

        #region public methods

        public IParameterConverter Converter
        {
            get
            {
                return _converter;
            }
        }

        #endregion

        #region private and static methods

        private void SetDefaultValueImp(ParameterInfo p)
        {
            // OptionalAttribute allows only one per parameter by default, so this loop assigns the
            // default value at most once.
            foreach (OptionalAttribute attr in p.GetCustomAttributes(typeof(OptionalAttribute), false))
            {
                HasDefaultValue = true;
                DefaultValue = attr.Value;
            }
        }

        private static bool IsParameterParams(ParameterInfo p)
        {
            // The C# params keyword emits ParamArrayAttribute on the last parameter, which is how
            // it is detected here.
            bool res = p.GetCustomAttributes(typeof(ParamArrayAttribute), false).Length > 0;
            return res;
        }

        /// <summary>
        /// Converters are gathered from the narrowest scope to the widest: parameter, method,
        /// class, then assembly. Because CompositeArgumentConverter stops at the first success,
        /// error or ignore, narrower attributes take precedence.
        /// </summary>
        private static IParameterConverter getConverterImp(ParameterInfo parameterInfo)
        {
            var converters = new List<IParameterConverter>();
                        
            // get all the converters attached to the parameter
            foreach (IParameterConverterProvider provider in parameterInfo.GetCustomAttributes(typeof(IParameterConverterProvider), false))
            {
                converters.Add(provider.GetConverter());
            }
            // get all the converters attached to the method
            foreach (IParameterConverterProvider provider in parameterInfo.Member.GetCustomAttributes(typeof(IParameterConverterProvider), false))
            {
                converters.Add(provider.GetConverter());
            }
            // get all the converters attached to the class
            foreach (IParameterConverterProvider provider in parameterInfo.Member.DeclaringType.GetCustomAttributes(typeof(IParameterConverterProvider), false))
            {
                converters.Add(provider.GetConverter());
            }
            // get all the converters attached to the assembly
            foreach (IParameterConverterProvider provider in parameterInfo.Member.DeclaringType.Assembly.GetCustomAttributes(typeof(IParameterConverterProvider), false))
            {
                converters.Add(provider.GetConverter());
            }

            // if no converters are defined, add some default ones
            if (converters.Count == 0)
            {
                return new CompositeArgumentConverter(getDefaultConveters());
            }
            // A single converter is used directly, without a composite wrapper.
            if (converters.Count == 1)
            {
                return converters[0];
            }
            return new CompositeArgumentConverter(converters);
        }

        /// <summary>
        /// Order matters: date conversions come before the cell-value access so direct DateTime
        /// arguments are converted first, and string-to-double is rejected before double-to-int can
        /// run. Because this is an iterator, each enumeration creates new converter instances.
        /// </summary>
        private static IEnumerable<IParameterConverter> getDefaultConveters()
        {
            yield return new AllowDateTimeToDoubleConversionAttribute();
            yield return new AllowDateTimeToIntegerConversionAttribute();
            yield return new AllowToStringConversionAttribute();
            // CatchErrorsAttribute's behaviour is defined outside this file.
            yield return new CatchErrorsAttribute();
            yield return new AccessCellValueAttribute();
            yield return new NoStringToDoubleConversionAttribute();
            yield return new AllowDoubleToIntegerConversionAttribute();
            yield return new AllowToComplexConversionAttribute();
        }
        #endregion
    }

    /// <summary>
    /// Used to break out of a conversion
    /// </summary>
    public class ErrorException : ApplicationException
    {
        #region private fields and properties

        /// <summary>
        /// The error carried out of a conversion so the caller can return it as the cell result.
        /// </summary>
        private readonly Error _error;
        
		#endregion
        
		#region initialization methods
        
		/// <summary>
        /// Constructs a new instance of ErrorException
        /// </summary>
        /// <param name="error">An error argument</param>
        public ErrorException(Error error)
        {
            _error = error;
        }
        
		#endregion
        
		#region public properties
        
		/// <summary>
        /// The error that was raised as exception paramter
        /// </summary>
        public Error Error
        {
            get
            {
                return _error;
            }
        }
        
		#endregion
    }



    /// <summary>
    /// Class that represents the string to date argument convertion attribute
    /// </summary>
    public class AllowStringToDateTimeConversionAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            if (data.TargetType == typeof(DateTime) && data.Value is string)
            {
                var s = (string)data.Value;
                DateTime d;
                // Parsing uses the current culture; any unparseable string becomes #VALUE!, which
                // stops the chain.
                if (DateTime.TryParse(s, out d))
                {
                    data.Result = d;
                    return;
                }
                data.Error = Errors.ValueError;
            }
        }
    }

    /// <summary>
    /// Class that represents the double to boolean argument convertion attribute
    /// </summary>
    public class AllowDoubleToBooleanConversionAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            if (data.TargetType == typeof(bool) && data.Value is double)
            {
                var val = (double)data.Value;
                // Only exactly 1.0 and 0.0 convert. Any other double, such as 2.0, leaves the data
                // unconverted so later converters still run.
                if (val == 1.0)
                {
                    data.Result = true;
                }
                if (val == 0.0)
                {
                    data.Result = false;
                }
            }
        }
    }


    /// <summary>
    /// Class that represents the cell content access attribute, which directs the argument conversion pipeline to pass the cell value as the parameter.
    /// </summary>
    public class AccessCellValueAttribute : Attribute, IParameterConverter, IParameterConverterProvider
    {
        #region private fields and properties

        private bool force;
        private bool _acceptNull;

        #endregion

        #region public methods

        public IParameterConverter GetConverter()
        {
            return this;
        }

        /// <summary>
        /// Converts the source data.
        /// </summary>
        /// <param name="data">conversion data for the operation</param>
        public void Convert(ConversionData data)
        {
            // Direct arguments that are not cells are left untouched by this converter.
            if (data.Value is ICell)
            {
                var cell = (ICell)data.Value;
                object val = cell.Value;
                // The cell value is passed through unchanged when it already fits the target type,
                // for example a string cell for an object target.
                if (val != null && data.TargetType.IsAssignableFrom(val.GetType()))
                {
                    data.Result = val;
                    return;
                }

                if (val is double && data.TargetType == typeof(int))
                {
                    var dval = (double)val;
                    // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
                    data.Result = (int)dval;
                    return;
                }

                // AcceptNull is checked before the int and double defaults, so when it is set an
                // empty cell passes null even to numeric targets.
                if (val == null && AcceptNull)
                {
                    data.Result = null;
                    return;
                }

                if (val == null && data.TargetType == typeof(int))
                {
                    data.Result = 0;
                    return;
                }
                if (val == null && data.TargetType == typeof(double))
                {
                    data.Result = 0.0;
                    return;
                }

                // Without Force, a value that does not fit the target leaves the data unconverted
                // for later converters. With Force it is passed as is, even if its type does not
                // match.
                if (Force)
                    data.Result = val;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the value should be converted even if no conversion is taking place.
        /// </summary>
        public bool Force
        {
            get
            {
                return force;
            }
            set
            {
                force = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the value can accept nulls.
        /// </summary>
        public bool AcceptNull
        {
            get
            {
                return _acceptNull;
            }
            set
            {
                _acceptNull = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Class that represents the IgnoreBooleans attribute that instructs the processing pipeline to ignore booleans
    /// </summary>
    public class IgnoreBooleansAttribute : ParameterConverterAttribute
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public IgnoreBooleansAttribute()
        {
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public IgnoreBooleansAttribute(ReferenceOption refMode)
            : base(refMode)
        {
        }

        internal override void Convert(ConversionData data)
        {
            // Booleans make the chain stop with Ignore set; any other value clears the flag.
            data.Ignore = data.Value is bool;
        }
    }

    /// <summary>
    /// Class that represents the conversion data. It is used to exchange
    /// data between the different IParameterConverter attributes.
    /// </summary>
    public class ConversionData
    {
        #region private fields and properties

        private readonly IWorkbook _workbook;
        private readonly IWorksheet _worksheet;
        private bool _ignore;
        private Error _error;
        private object _result;
        
		/// <summary>
        /// Gets the IWorksheet context
        /// </summary>
        public IWorksheet Worksheet
        {
            get
            {
                return _worksheet;
            }
        }
        
		#endregion
        
		#region public properties
        
		/// <summary>Gets the source value.</summary>
        public object Value { get; internal set; }

        /// <summary>Gets the expected target type.</summary>
        public Type TargetType { get; private set; }
        
		/// <summary>
        /// Gets or sets a value indicating if the processing pipeline should ignore the value.
        /// </summary>
        public bool Ignore
        {
            get
            {
                return _ignore;
            }

            set
            {
                // Changed is set only when the flag really flips.
                if (_ignore == value)
                    return;
                
				Changed = true;
                _ignore = value;
            }
        }

        /// <summary>
        /// Gets or sets the error that will be used to break out the pipeline.
        /// </summary>
        public Error Error
        {
            get
            {
                return _error;
            }

            set
            {
                // The check compares references; Errors creates a new instance for most error
                // types, so assigning the same kind of error twice still counts as a change.
                if (ReferenceEquals(_error, value))
                    return;
                
				Changed = true;
                _error = value;
                // Setting an error also clears success, even if an earlier converter had already
                // produced a Result.
                Successful = false;
            }
        }

        /// <summary>
        /// Gets or sets the result data.
        /// </summary>
        public object Result
        {
            get
            {
                return _result;
            }

            set
            {
                // Any assignment, including null, counts as success and ends a composite chain.
                Changed = true;
                _result = value;
                Successful = true;
            }
        }

        /// <summary>
        /// Gets a value indicating if the conversion is successful.
        /// </summary>
        public bool Successful { get; private set; }

        /// <summary>Gets or sets a value indicating if the conversion is changed.</summary>
        private bool Changed { get; set; }

        #endregion
        
		#region initialization and override methods
        
		/// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="workbook">workbook context</param>
        /// <param name="worksheet">worksheet context</param>
        /// <param name="source">to be converted</param>
        /// <param name="targetType">output of conversion</param>
        public ConversionData(IWorkbook workbook, IWorksheet worksheet, object source, Type targetType)
        {
            _workbook = workbook;
            _worksheet = worksheet;
            Value = source;
            TargetType = targetType;
        }
        

        /// <summary>
        /// Override the ToString method.
        /// </summary>
        /// <returns>A string representation of the conversion data.</returns>
        public override string ToString()
        {
            return String.Format("Value ={0}, Result = {1}, Error = {2}, TargetType = {3}, Successful = {4}",
                                 Value, Result, Error, TargetType, Successful);
        }
        #endregion
        
		#region public methods
        
		/// <summary>
        /// Gets the IWorkbook contex
        /// </summary>
        public IWorkbook Workbook
        {
            get
            {
                return _workbook;
            }
        }
        
		#endregion
    }

    /// <summary>
    /// Class that represents the to string parameter conversion attribute
    /// </summary>
    public class AllowToStringConversionAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            if (data.TargetType == typeof(string))
            {
                object obj = data.Value;
                
                
                // A cell is unwrapped to its value here. For an empty cell or a null argument no
                // Result is set, so conversion continues.
                if (obj is ICell)
                {
                    obj = ((ICell)obj).Value;
                }
                
                if (obj != null)
                {
                    // Numbers are formatted with ToString in the current culture.
                    data.Result = obj.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Class that represents the string to zero argument conversion attribute
    /// </summary>
    public class TreatStringsAsZeroAttribute : ParameterConverterAttribute
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public TreatStringsAsZeroAttribute()
        {
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public TreatStringsAsZeroAttribute(ReferenceOption refMode)
            : base(refMode)
        {
        }

        internal override void Convert(ConversionData data)
        {
            // Any string becomes 0.0, including numeric text such as "5".
            if (data.TargetType == typeof(double) && data.Value is string)
            {
                data.Result = 0.0;
            }
        }
    }

    /// <summary>
    /// Class that represents the string to double argument conversion attribute
    /// </summary>
    public class AllowStringToDoubleConversionAttribute : ParameterConverterAttribute
    {
        #region initialization methods
        
		/// <summary>
        /// Class constructor
        /// </summary>
        public AllowStringToDoubleConversionAttribute()
        {
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public AllowStringToDoubleConversionAttribute(ReferenceOption refOption)
            : base(refOption)
        {
        }
        
		#endregion
        
		#region public properties
        
		/// <summary>Gets a value indicating if the conversion should be strict, in which case an error is issued.</summary>
        public bool Strict { get; set; }
        
		#endregion

        /// <summary>
        /// Converts a string to double.
        /// </summary>
        /// <param name="data">The conversion data.</param>
        internal override void Convert(ConversionData data)
        {
            if (data.Value is string && data.TargetType == typeof(double))
            {
                double res;
                // Parsing uses the current culture, so "1,5" and "1.5" may parse differently
                // depending on the locale.
                if (Double.TryParse((string)data.Value, out res))
                {
                    data.Result = res;
                }
                else
                {
                    // By default text that cannot be parsed becomes 0.0; with Strict it becomes
                    // #VALUE!, which stops the chain.
                    if (!Strict)
                    {
                        data.Result = 0.0;
                    }
                    else
                    {
                        data.Error = Errors.ValueError;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Class that represents a composite of IParameterConverters
    /// </summary>
    public class CompositeArgumentConverter : IParameterConverter
    {
        #region private fields and properties

        /// <summary>
        /// Stored as given, without copying. A lazy sequence such as getDefaultConveters is
        /// re-enumerated on every Convert call.
        /// </summary>
        private readonly IEnumerable<IParameterConverter> converters;
        
		#endregion
        
		#region initialization and public methods
        
		/// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="c">Converters</param>
        public CompositeArgumentConverter(IEnumerable<IParameterConverter> c)
        {
            converters = c;
        }

        /// <summary>
        /// Get converter
        /// </summary>
        /// <returns>Converter</returns>
        public static CompositeArgumentConverter ToDoubleConverter()
        {
            // Booleans are handled first, so TRUE becomes 1.0 before any string parsing.
            var converters = new List<IParameterConverter> { new TreatBooleansAsDoubleAttribute(), new AllowStringToDoubleConversionAttribute() };

            var res = new CompositeArgumentConverter(converters);
            return res;
        }
        
		#endregion
        
		#region IParameterConverter Members
        
		/// <summary>
        /// Converts the source data to target type.
        /// </summary>
        /// <param name="data">Conversion data.</param>
        public void Convert(ConversionData data)
        {
            // Runs converters in order and stops at the first success, ignore, or error. If none
            // applies, the data is left unsuccessful with no error.
            foreach (IParameterConverter converter in converters)
            {
                converter.Convert(data);
                if (data.Successful)
                {
                    return;
                }
                if (data.Ignore || data.Error != null)
                {
                    return;
                }
            }
        }

        #endregion
    }
}
