/*
 * Two converters that turn parameter values into doubles: one widens int, float and decimal
 * values, and the other turns a DateTime into the workbook's serial number. Each acts only when
 * the target type is double and leaves other inputs unchanged.
 */
using System;
using Office.Spreadsheet;

namespace Office.Spreadsheet.Extensibility
{
    /// <summary>
    /// Class that represents the int, float and decimal to double argument convertion attribute
    /// </summary>
    public class AllowToDoubleConversionAttribute : ParameterConverterAttribute
    {
        internal override void Convert(ConversionData data)
        {
            if (data.TargetType == typeof(double))
            {
                object _res = data.Value;
                if (_res is ICell)
                {
                    _res = ((ICell)_res).Value;
                }
                if (_res is System.Int32)
                {
                    // Setting Result marks the conversion Successful, which stops a
                    // CompositeArgumentConverter. A value of none of these three types leaves the
                    // data unchanged.
                    data.Result = (double)((System.Int32)_res);
                }
                if (_res is System.Single)
                {
                    data.Result = (double)((System.Single)_res);
                }
                if (_res is System.Decimal)
                {
                    data.Result = (double)((System.Decimal)_res);
                }
            }
        }
    }
    /// <summary>
    /// Class that represents the datetime to double argument convertion attribute
    /// </summary>
    public class AllowDateTimeToDoubleConversionAttribute : ParameterConverterAttribute
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public AllowDateTimeToDoubleConversionAttribute()
            : base(ReferenceOption.ArgumentOrReference)
        {
        }

        internal override void Convert(ConversionData data)
        {
            // In ArgumentOrReference mode the base class passes in a cell's contents, so a cell
            // holding a DateTime also matches here.
            if (data.TargetType == typeof(double) && data.Value is DateTime)
            {
                // The serial number comes from the workbook in ConversionData, not from a fixed
                // origin.
                data.Result = data.Workbook.DateTimeToDouble((DateTime)data.Value);
            }
        }
    }
}
