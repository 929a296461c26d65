using System;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Class that represents the allowable convertion actions for DateTime
    /// </summary>
    public static class DateTimeConverter
    {
        #region Private fields

        private static readonly DateTime FirstDate1900 = new DateTime(1899, 12, 30);
        private static readonly DateTime FirstDate1904 = new DateTime(1904, 1, 1);

        #endregion

        /// <summary>
        /// Represents the max double value.
        /// </summary>
        public const double maxDouble = 100000.0;

        /// <summary>
        /// Converts a double to DateTime.
        /// </summary>
        /// <param name="d">Value to convert.</param>
        /// <param name="origin">DateTimeOrign.</param>
        /// <returns>DateTime.</returns>
        public static DateTime DoubleToDateTime(double d, DateTimeOrigin origin)
        {
            switch (origin)
            {

                case DateTimeOrigin.Origin1900:
                    // Serials below 60 are shifted by a day so serial 1 maps to 1900-01-01 while
                    // serials from 61 on use the 1899-12-30 base. Serial 60 maps to 1900-02-28,
                    // the same as 59.
                    if (d < 60)
                    {
                        return FirstDate1900.AddDays(d + 1);
                    }
                    return FirstDate1900.AddDays(d);
                case DateTimeOrigin.Origin1904:
                    return FirstDate1904.AddDays(d);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets a value indicating is the double is a valid date.
        /// </summary>
        /// <param name="d">Double to check.</param>
        /// <returns>true if the double is valid.</returns>
        public static bool IsValidDouble(double d)
        {
            // Accepts serial numbers from 0 to 100000 inclusive, roughly up to the year 2173 for
            // the 1900 origin.
            return d >= 0 && d <= maxDouble;
        }

        /// <summary>
        /// Converts a DateTime to double.
        /// </summary>
        /// <param name="d">Value to convert.</param>
        /// <param name="origin">DateTimeOrigin.</param>
        /// <returns>A double representing the DateTime.</returns>
        public static double DateTimeToDouble(DateTime d, DateTimeOrigin origin)
        {
            switch (origin)
            {
                case DateTimeOrigin.Origin1900:
                    {
                        var ts = d - FirstDate1900;
                        var res = ts.TotalDays;
                        // This mirrors the shift in DoubleToDateTime: 1900-01-01 is 2 days after
                        // the base, minus 1, giving serial 1.
                        if (res < 60)
                        {
                            res--;
                        }

                        return res;
                    }

                case DateTimeOrigin.Origin1904:
                    {
                        // The 1904 origin has no shift: 1904-01-02 gives 1.0.
                        var ts = d - FirstDate1904;
                        return ts.TotalDays;
                    }
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
