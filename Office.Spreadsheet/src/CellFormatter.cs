/*
 * Turns text typed into a cell into a typed value and a number format. Each TrySet method tests
 * one kind of input: currency, time, percent, boolean or number. On a match it writes cell.Value
 * and, where it picks one, cell.Format, then returns true. Every false path returns before
 * touching the cell. TrySetReferencedFormat copies a format from the cells a formula refers to.
 */
using System;
using System.Globalization;
using Office.Core;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
    internal static class CellFormatter
    {
        public static bool TrySetCurrency(Cell cell, string s2)
        {
            // The number part is everything after the first character, so each sign here must be
            // one character long; e.g. "$12.5" gives 12.5 with the Currency format, while "$abc"
            // fails to parse and returns false.
            string[] signs = new string[] {"$"};
            // An empty string skips the loop and returns false; a null string throws at Length.
            if (s2.Length > 0)
            {
                foreach (string sign in signs)
                {
                    if (s2.StartsWith(sign))
                    {
                        string numberPart = s2.Substring(1);
                        double allValue;
                        if (double.TryParse(numberPart, out allValue))
                        {
                            cell.Value = allValue;
                            cell.Format = Office.Core.Formats.Currency;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public static bool TrySetTime(Cell cell, string s2)
        {
            string ts = DateTimeFormatInfo.CurrentInfo.TimeSeparator;
            // Only text ending in the culture's time separator is tried; appending "0" completes
            // it, so with ":" the input "9:" becomes "9:0" and parses as 9:00.
            if (s2.EndsWith(ts))
            {
                s2 += "0";
                DateTime dateTimeValue;
                // NoCurrentDateDefault makes text without a date parse to 1 January of year 1, so
                // this test rejects any input that carried its own date.
                if (DateTime.TryParse(s2, null, DateTimeStyles.NoCurrentDateDefault, out dateTimeValue) &&
                    dateTimeValue.Year == 1 &&
                    dateTimeValue.Month == 1 &&
                    dateTimeValue.Day == 1)
                {
                    // The time of day is moved onto the worksheet's zero date, so the stored date
                    // part is Worksheet.ZeroDate rather than year 1.
                    DateTime zd = Worksheet.ZeroDate;
                    dateTimeValue = new DateTime(zd.Year, zd.Month, zd.Day, dateTimeValue.Hour, dateTimeValue.Minute, dateTimeValue.Second,
                                                 dateTimeValue.Millisecond);
                    cell.Value = dateTimeValue;
                    if (dateTimeValue.Second == 0)
                    {
                        cell.Format = Format.Parse("h:mm");
                    }
                    else
                    {
                        cell.Format = Format.Parse("h:mm:ss");
                    }
                    return true;
                }
            }

            return false;
        }

        public static bool TrySetPercent(Cell cell, string s2)
        {
            PercentValue pv = PercentValue.TryParse(s2);
            if (pv != null)
            {
                cell.Value = pv.Value;
                cell.Format = pv.Format;
                return true;
            }
            return false;
        }

        public static void ApplyDateFormat(Cell cell, object value)
        {
            // A format already chosen for the cell is kept; only the general format is replaced by
            // mm/dd/yy.
            if (value is DateTime && cell.Format is GeneralFormat)
            {
                cell.Format = Format.Parse("mm/dd/yy");
            }
        }

        public static bool TrySetBool(Cell cell, string s)
        {
            bool boolValue;
            if (Boolean.TryParse(s, out boolValue))
            {
                cell.Value = boolValue;
                SetGeneralFormat(cell);
                return true;
            }
            return false;
        }

        private static void SetGeneralFormat(Cell cell)
        {
        }

        public static bool TrySetDouble(Cell cell, string s)
        {
            double doubleValue;
            if (DoubleUtil.TryParsePossible(s, out doubleValue))
            {
                // In a percent-formatted cell the number is read as a percentage and divided by
                // 100; e.g. "200" stores 2, which equals its floor, so Percent stays; "12.5"
                // stores 0.125, which has a fraction, so exactly Formats.Percent becomes
                // DecimalPercent.
                if (cell.Format != null && cell.Format is PercentFormat)
                {
                    double vvalue = doubleValue / 100;
                    if (Math.Floor(vvalue) != vvalue &&
                        cell.Format == Office.Core.Formats.Percent)
                    {
                        cell.Format = Office.Core.Formats.DecimalPercent;
                    }
                    cell.Value = vvalue;
                    return true;
                }

                cell.Value = doubleValue;
                // Exponent notation such as "1.5E3" forces Scientific even over an existing
                // format; otherwise Number is set only when the cell has no format.
                if (s.Contains("e") || s.Contains("E"))
                {
                    cell.Format = Office.Core.Formats.Scientific;
                }
                else if (cell.Format == null)
                {
                    cell.Format = Office.Core.Formats.Number;
                }

                return true;
            }
            return false;
        }

        internal static bool TrySetReferencedFormat(Cell cell, Expression value)
        {
            if (value == null)
            {
                return false;
            }
            var f = cell.Format;
            if (f != null && !(f is GeneralFormat))
            {
                return false;
            }

            Format xf = null;
            // Non-cell precedents are skipped; the first precedent cell's format becomes the
            // candidate, and any later cell whose Format differs (by !=) fails the whole attempt.
            foreach (IDependencyNode node in
                value.GetPrecedents(new CellEvaluationContext(cell)))
            {
                Cell pcell = node as Cell;
                if (pcell != null)
                {
                    if (xf == null)
                    {
                        xf = pcell.Format;
                    }
                    else if (xf != pcell.Format)
                    {
                        return false;
                    }
                }
            }

            // With no cell precedents xf is still null, so the cell's Format becomes null and true
            // is still returned.
            cell.Format = xf;
            return true;
        }
    }
}
