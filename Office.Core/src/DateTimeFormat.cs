/*
 * Formats date and time values through a .NET composite format string that Analyze builds from a
 * parsed token list. GetFormattedValue relies on _actualCode, which only Analyze sets. Analyze's
 * first pass decides which date/time tokens force minutes and whether elapsed hours are used. Its
 * second pass writes the composite format, sending the DateTime to placeholder 0 and whole elapsed
 * hours to placeholder 1. Other values are turned into text, passed through, or converted to a
 * DateTime first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Office.Core.Formatting;

namespace Office.Core
{
    public class DateTimeFormat : Format
    {
        /// <summary>
        /// Composite format such as {0:A}{1:T}{0:B}, where A, T and B are token codes, argument 0
        /// is the DateTime and argument 1 is the whole elapsed hours.
        /// </summary>
        private string _actualCode;
        /// <summary>
        /// Concatenated codes of clause tokens that follow a ClauseSeparatorToken; it stays null if
        /// none do.
        /// </summary>
        private string _stringCode;
        /// <summary>
        /// Set by Analyze when a TotalHoursToken is present; it selects the two-argument call in
        /// GetFormattedValue.
        /// </summary>
        private bool _usesTotalHours;

        public DateTimeFormat(string code)
            : base(code)
        {
        }

        /// <summary>
        /// Null gives an empty string and strings pass through unchanged. Any type other than
        /// Boolean or DateTime needs a converter to turn it into a DateTime, otherwise
        /// NotSupportedException is thrown.
        /// </summary>
        public override object GetFormattedValue(object o, IFormatValueConverter converter)
        {
            if (o == null)
            {
                return "";
            }

            if (o is Boolean)
            {
                return BooleanToString((Boolean)o);
            }

            if (o is DateTime)
            {
                return GetFormattedValue((DateTime)o);
            }

            if (o is String)
            {
                return o;
            }

            if (converter != null)
            {
                return GetFormattedValue(converter.ChangeType<DateTime>(o), converter);
            }

            throw new NotSupportedException();
        }

        public object GetFormattedValue(DateTime dt)
        {
            if (_usesTotalHours)
            {
                // Argument 1 is whole hours since 1899-12-31, plus the 29 February 1900 that the
                // serial numbers count from 1900-03-01 on. For example 1900-01-02 06:00 gives 54,
                // so [h] can exceed 24.
                return String.Format(_actualCode, dt, 
                    /* [h]:mm:ss - Elapsed time - hours that may exceed 24 */
                    (int)Math.Floor((dt - new DateTime(1899, 12, dt < new DateTime(1900, 3, 1) ? 31 : 30)).TotalHours));
            }
            // Without total hours no placeholder 1 is ever written, because index 1 is only given
            // to a TotalHoursToken, so one argument is enough.
            return String.Format(_actualCode, dt);
        }

        /// <summary>
        /// Accepts null, Boolean and DateTime; every other type, strings included, reports false.
        /// </summary>
        public override bool CanFormat(object o)
        {
            if (o == null)
            {
                return true;
            }

            if (o is Boolean)
            {
                return true;
            }

            if (o is DateTime)
            {
                return true;
            }
            return false;
        }

        internal sealed override void Analyze(List<FormatToken> list)
        {
            // Set once a token with DatePart false is seen, so it only affects tokens later in the
            // list.
            bool hasSecond = false;
            bool hasAmPm = false;
            foreach (FormatToken item in list)
            {
                if (item is DateTimeToken)
                {
                    DateTimeToken dtt = (DateTimeToken)item;
                    if (dtt.DatePart != null && !dtt.DatePart.Value)
                    {
                        hasSecond = true;
                    }

                    // A token with no DatePart is forced only if such a token came earlier: in the
                    // order [false, null] the second token is forced, but in [null, false] it is
                    // not.
                    if (dtt.DatePart == null)
                    {
                        dtt._forceMinute = hasSecond;
                    }

                    // This runs before the same item's TotalHoursToken test, so only tokens after
                    // the first TotalHoursToken are forced.
                    if (_usesTotalHours)
                    {
                        dtt._forceMinute = true;
                    }
                }
                if (item is TotalHoursToken)
                {
                    _usesTotalHours = true;
                }
                if (item is AmPmToken)
                {
                    hasAmPm = true;
                }
            }

            bool rest = false;
            _actualCode = "{";
            int? current = null;
            foreach (FormatToken item in list)
            {
                // Currency tokens and the @ text placeholder are left out of the date format
                // entirely.
                if (item is CurrencyToken || (item is ExplicitStringToken && ((ExplicitStringToken)item).Code == "@"))
                {
                    continue;
                }
                if (item is ClauseFormatToken)
                {
                    if (rest)
                    {
                        _stringCode += item.Code;
                    }
                    else
                    {
                        // Picks the String.Format argument: 1 for elapsed hours, 0 for the
                        // DateTime. A new placeholder opens only when the index changes, so the
                        // codes A, T, B give {0:A}{1:T}{0:B}.
                        int i = item is TotalHoursToken ? 1 : 0;
                        if (current == null)
                        {
                            current = i;
                            _actualCode += i + ":";
                        }
                        else
                        {
                            if (current.Value != i)
                            {
                                _actualCode += "}{" + i + ":";
                                current = i;
                            }
                        }

                        string result = item.Code;
                        // In .NET custom formats 'H' is the 24-hour specifier and 'h' is the
                        // 12-hour one.
                        if (hasAmPm)
                        {
                            /* A quick workaround to the OA date format for 12 hour clock
                             * any other formats that need this fix will need to modify this
                             */
                            result = result.Replace('H', 'h');
                        }
                        _actualCode += result;
                    }
                }
                else
                {
                    if (item is ClauseSeparatorToken)
                    {
                        // Everything after the first separator goes to _stringCode instead of the
                        // composite format.
                        rest = true;
                    }
                    else
                    {
                        Debug.WriteLine("WARNING: don't know how to deal with format code " + item.Code);
                    }
                }
            }
            // Closes the placeholder that is still open.
            _actualCode += "}";
        }


        public override FormatCategory Category
        {
            get { return FormatCategory.Date; }
        }
    }
}
