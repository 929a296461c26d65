/*
 * Converts a bound Column or Row into its selection state for data binding, returning its
 * GetIsSelected result as a boxed bool. Any value that is not a Column is cast to Row, so a null
 * or a value of another type throws. Conversion runs one way only, and each read of Instance
 * creates a new converter.
 */
using System;
using System.Windows.Data;

namespace Office.Spreadsheet {
    public class DimensionIsSelectedConverter : IValueConverter {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            bool result;
            if (value is Column) {
                var c = (Column)value;
                result = c.GetIsSelected();
            } else {
                var r = (Row)value;
                result = r.GetIsSelected();
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }

        #endregion

        public static DimensionIsSelectedConverter Instance {
            get {
                return new DimensionIsSelectedConverter();
            }
        }
    }
}
