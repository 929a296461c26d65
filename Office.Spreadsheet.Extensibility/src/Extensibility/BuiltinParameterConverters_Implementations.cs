/*
 * Parameter converters applied as attributes. Each Convert inspects the value and target type in a
 * ConversionData and, when its case matches, sets Result, Ignore or Error; most leave the data
 * untouched otherwise.
 */
namespace Office.Spreadsheet.Extensibility
{
    using System;

    public class AllowDateTimeToIntegerConversionAttribute : ParameterConverterAttribute
    {
        public AllowDateTimeToIntegerConversionAttribute() : base( ReferenceOption.ArgumentOrReference )
        {
        }

        internal override void Convert( ConversionData data )
        {
            // The (int) cast truncates toward zero, so a date serial of 45000.75 becomes 45000 and
            // the time of day is dropped.
            if ( data.TargetType == typeof( int ) && data.Value is DateTime )
                data.Result =
                    (int) (data.Workbook.DateTimeToDouble( (DateTime) data.Value ));
        }
    }

    public class IgnoreNullsAttribute : ParameterConverterAttribute
    {
        internal override void Convert( ConversionData data )
        {
            // Assigns false as well as true, so a non-null value sets Ignore back to false.
            data.Ignore = ( data.Value == null );
        }
    }

    public class IgnoreErrorsAttribute : ParameterConverterAttribute
    {
        public IgnoreErrorsAttribute() : base( ReferenceOption.ArgumentOrReference )
        {
        }

        public IgnoreErrorsAttribute( ReferenceOption refMode ) : base( refMode )
        {
        }

        internal override void Convert( ConversionData data )
        {
            data.Ignore = data.Value is Error;
        }
    }

    /// <summary>
    /// Marker with no members; it can only be placed on parameters.
    /// </summary>
    [AttributeUsage( AttributeTargets.Parameter )]
    public class CellContextAttribute : Attribute
    {
    }

    public class AllowNullToBooleanConversionAttribute : ParameterConverterAttribute
    {
        internal override void Convert( ConversionData data )
        {
            if ( data.TargetType == typeof( bool ) && data.Value == null )
                data.Result = false;
        }
    }

    public class TreatArrayValueColumnAsDoubleArrayAttribute : ParameterConverterAttribute
    {
        internal override void Convert( ConversionData data )
        {
            if ( data.TargetType == typeof( double[] ) && data.Value is IArray )
            {
                var array = (IArray)data.Value;
                // Only the first row is read, one double per column: a 1×3 array gives three
                // elements. The (double) cast unboxes, so a non-double element throws
                // InvalidCastException.
                var value = new double[array.ColumnCount];
                for ( int i = 0; i < value.Length; i++ )
                    value[i] = (double)array[0, i];
                data.Result = value;
            }
        }
    }

    public class CatchErrorsAttribute : ParameterConverterAttribute
    {
        internal override void Convert( ConversionData data )
        {
            // For a target typed object, IsAssignableFrom is true and no Error is set.
            if ( data.Value is Error &&
                !data.TargetType.IsAssignableFrom( data.Value.GetType() ) )
                data.Error = (Error) data.Value;
        }
    }
}
