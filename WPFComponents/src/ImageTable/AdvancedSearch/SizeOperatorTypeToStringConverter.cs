/*
 * Renders a SizeOperatorType as its comparison symbol through the TypeConverter mechanism.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class SizeOperatorTypeToStringConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The cast throws if value is not a SizeOperatorType; destinationType and culture are
            // ignored, so a string comes back whatever type was asked for.
            SizeOperatorType sizeOperatorType = (SizeOperatorType)value;
            switch (sizeOperatorType)
            {
                case SizeOperatorType.GreaterThan: return ">";
                case SizeOperatorType.LessThan: return "<";
                case SizeOperatorType.EqualsTo: return "=";
                // Any value other than the three operators throws NotSupportedException.
                default: throw new NotSupportedException();
            }
        }
    }
}
