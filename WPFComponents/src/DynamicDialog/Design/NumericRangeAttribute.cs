/*
 * Attribute that gives the minimum and maximum a dynamic dialog sets on the numeric control it
 * generates for a field or property.
 */
using System;

namespace WPFComponents.DynamicDialog.Design
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class NumericRangeAttribute : Attribute
    {
        public NumericRangeAttribute(int minValue, int maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public int MinValue { get; set; }
        public int MaxValue { get; set; }
    }
}
