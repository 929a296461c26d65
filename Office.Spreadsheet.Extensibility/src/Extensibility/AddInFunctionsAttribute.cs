using System;

namespace Office.Spreadsheet.Extensibility
{
    #region AddInFunctionsAttribute Class

	#region AddInFunctionsAttribute class declaration

	/// <summary>
	/// Used to declare a class as a set of addin static functions for
	/// a workbook. Use in conjuction with AddInFunctionAttribute.
	/// Essentially if the entire class is a list of static public functions
	/// for the workbook you should use this, otherwise use the AddInFunctionAttribute
	/// to indicate each method that should be exposed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class AddInFunctionsAttribute : Attribute
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AddInFunctionsAttribute()
		{
		}
	}
	#endregion

	#endregion

	#region VolatileFunctionAttribute Class

	#region VolatileFunctionAttribute class...

	/// <summary>
	/// Declares an AddIn function as volatile, and causes it
	/// to be recalculated everytime. Used only on methods
	/// that have a AddInFunctionAttribute attached to them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class VolatileFunctionAttribute : Attribute
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public VolatileFunctionAttribute()
		{
		}
	}
	#endregion

	#endregion

	#region OptionalAttribute Class
  	#region OptionalAttribute class declaration
	
	/// <summary>
    /// Specifies the default value of an optional parameter
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
    public class OptionalAttribute : Attribute
    {
        #region Private fields

        /// <summary>
        /// The default value is stored as given; attribute arguments must be compile-time
        /// constants, typeof expressions or arrays of them.
        /// </summary>
        private readonly object _value;

        #endregion

        #region Initialization methods

        /// <summary>
        /// Constructor for an optional parameter whose default value is null
        /// </summary>
        public OptionalAttribute()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">An optional value</param>
        public OptionalAttribute(object value)
        {
            _value = value;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the optional default value
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
        }

        #endregion
    }

    #endregion

	#endregion

	#region AllowDoubleToEnumConversionAttribute

	#region AllowDoubleToEnumConversionAttribute class declaration

	/// <summary>
	/// Class that represents the double to enum convert parameter
	/// </summary>
	public class AllowDoubleToEnumConversionAttribute : ParameterConverterAttribute
	{
		internal override void Convert(ConversionData data)
		{
			// Enum.GetValues is used, so the double must equal an enum member's value exactly; 2.5
			// matches nothing and leaves the data unconverted.
			if (typeof(Enum).IsAssignableFrom(data.TargetType) && data.Value is double)
			{
				var val = (double)data.Value;
				foreach (Enum e in Enum.GetValues(data.TargetType))
				{
					// Convert.ToInt32 throws OverflowException for enum members whose values are
					// outside the int range, such as some uint or long values.
					var eval = System.Convert.ToInt32(e);
					// There is no break, so if several members share a value the last one returned
					// by GetValues wins.
					if (eval == val)
						data.Result = e;
				}
			}
		}
	}

	#endregion

	#endregion

	#region AcceptsFirstRangeCellAttribute Class

	#region AcceptsFirstRangeCellAttribute class declaration

	/// <summary>
	/// Class that represents the range to a generic cell convert parameter
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public class AcceptsFirstRangeCellAttribute : ParameterConverterAttribute
	{
		internal override void Convert(ConversionData data)
		{
			if (data.Value is IRange && typeof(ICell).IsAssignableFrom(data.TargetType))
			{
				// Only the range's first cell is passed; the rest of the range is dropped.
				data.Result = ((IRange)data.Value).FirstCell;
			}
		}
	}
	#endregion

	#endregion

	#region TreatStringsAsErrorAttribute

	#region TreatStringsAsErrorAttribute class declaration

	/// <summary>
	/// Class that represents the strings to error argument conversion attribute
	/// </summary>
	public class TreatStringsAsErrorAttribute : ParameterConverterAttribute
	{
		/// <summary>
		/// Class constructor
		/// </summary>
		public TreatStringsAsErrorAttribute()
		{
		}

		/// <summary>
		/// Class constructor
		/// </summary>
		public TreatStringsAsErrorAttribute(ReferenceOption o)
			: base(o)
		{
		}

		internal override void Convert(ConversionData data)
		{
			// Unlike most converters this one ignores the target type, so any string argument
			// becomes #VALUE!.
			if (data.Value is string)
			{
				data.Error = Errors.ValueError;
			}
		}
	}

	#endregion

	#endregion

	#region NoValueAccessAttribute Class

	#region NoValueAccessAttribute Class Declaration

	/// <summary>
	/// Class that represents the NoValueAccess attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class NoValueAccessAttribute : Attribute
	{
		/// <summary>
		/// Class constructor
		/// </summary>
		public NoValueAccessAttribute()
		{
		}
	}
	#endregion
	#endregion
}
