/*
 * Exposes shared built-in number formats as static properties. The general format is created once,
 * when the class is initialized. Every other property parses its format code through Format.Parse
 * on its first read and caches the result in a private static field, so later reads return the
 * same instance. Some properties do the null check inline and others go through EnsureFormat; both
 * work the same way.
 */
namespace Office.Core
{
    public static class Formats
    {
        static readonly GeneralFormat _general = new GeneralFormat();

        public static GeneralFormat General
        {
            get { return _general; }
        }

        static Format currency;
        static Format accounting;
        static Format longDate;

        public static Format Currency
        {
            get
            {
                if (currency == null)
                {
                    currency = Format.Parse("$#,##0.00");
                }
                return currency;
            }
        }

        static Format _fraction;

        public static Format Fraction
        {
            get { return EnsureFormat(ref _fraction, "# ?/?"); }
        }

        public static Format Accounting
        {
            get
            {
                if (accounting == null)
                {
                    // The code has four sections separated by semicolons, following the
                    // spreadsheet number-format convention. Each "_x" pair is an invisible token
                    // that reserves the width of the character after it. The third section prints
                    // a quoted dash.
                    string account = "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)";
                    accounting = Format.Parse(account);
                }
                return accounting;
            }
        }

        public static Format LongDate
        {
            get
            {
                if (longDate == null)
                {
                    // In the format code, each backslash escapes the next character, so the comma
                    // and the spaces are printed literally. The C# literal doubles every
                    // backslash.
                    longDate = Format.Parse("dddd\\,\\ mmmm\\ dd\\,\\ yyyy");
                }
                return longDate;
            }
        }

        static Format _Percent;

        public static Format Percent
        {
            get
            {
                if (_Percent == null)
                {
                    _Percent = Format.Parse("0%");
                }
                return _Percent;
            }
        }

        static Format _DecimalPercent;

        public static Format DecimalPercent
        {
            get
            {
                if (_DecimalPercent == null)
                {
                    _DecimalPercent = Format.Parse("0.00%");
                }
                return _DecimalPercent;
            }
        }

        static Format _ShortDate;

        public static Format ShortDate
        {
            get
            {
                if (_ShortDate == null)
                {
                    _ShortDate = Format.Parse("m/d/yyyy");
                }
                return _ShortDate;
            }
        }

        static Format _Scientific;

        public static Format Scientific
        {
            get
            {
                if (_Scientific == null)
                {
                    _Scientific = Format.Parse("0.00E+00");
                }
                return _Scientific;
            }
        }

        static Format _Text;

        public static Format Text
        {
            get { return EnsureFormat(ref _Text, "@"); }
        }

        /// <summary>
        /// Takes the cache field by ref, so the parsed format is stored back into the caller's
        /// static field. Once the field is non-null, it is returned as is and the code argument is
        /// ignored.
        /// </summary>
        static Format EnsureFormat(ref Format format, string code)
        {
            if (format == null)
            {
                format = Format.Parse(code);
            }
            return format;
        }

        static Format _number;

        public static Format Number
        {
            get { return EnsureFormat(ref _number, "0"); }
        }

        private static Format _time;

        public static Format Time
        {
            get
            {
                return EnsureFormat(ref _time, "h:mm AM/PM");
            }
        }
    }
}
