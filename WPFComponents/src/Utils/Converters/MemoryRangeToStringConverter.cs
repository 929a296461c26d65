/*
 * One-way converter that shows a Field<MemoryRange> as the name string from
 * MemoryRangeUtil.GetName. A value that is null or of the wrong type is traced as an error and
 * yields null. A field without content yields null without tracing.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Data.Fields;
using Data.Memory;
using Services.Trace;
using System.Diagnostics.CodeAnalysis;

namespace WPFComponents.Utils.Converters
{
    public class MemoryRangeToStringConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var theValue = value as Field<MemoryRange>;

            if (theValue == null)
            {
                // The trace records the runtime type name, or "null", so the misbound source can
                // be identified.
                TraceService.Trace(TraceLevel.Error, "HexBookmark.Source is of incorrect type or null ({0}). Expecting Field<MemoryRange>.", value == null ? "null" : value.GetType().Name);

                return null;
            }

            // An empty field is treated as a normal state, so it is not traced.
            if (theValue.HasContent == false)
            {
                return null;
            }

            return MemoryRangeUtil.GetName(theValue.Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
