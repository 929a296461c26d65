/*
 * Worksheet text functions, each a static method that takes strings and numbers and returns a
 * string, number or worksheet error. Positions are one-based: start_num 1 means the first
 * character, and the methods convert this to String's zero-based indices before slicing. The
 * private Split helper backs Substitute when a single instance is replaced.
 */
using System;
using System.Text;
using Office.Core;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.StandardAddIn {
    [AddInFunctions()]
    public static class TextFunctions {

        public static object Upper(string s) {
            return null == s ? (object)null : s.ToUpper();
        }

        public static object Lower(string s) {
            return null == s ? (object)null : s.ToLower();
        }

        public static object Dollar(double number, [Optional(2)] int decimals) {

            // Falls back to the default number text when the current currency format is not a
            // CurrencyFormat.
            if (!(Formats.Currency is CurrencyFormat))
                return number.ToString();

            CurrencyFormat format = (CurrencyFormat)Formats.Currency;

            // The loops treat the base format as two decimals, so decimals 4 adds two places and
            // decimals 0 removes two.
            for (int i = 2; i < decimals; i++)
                format = (CurrencyFormat)format.IncreaseDecimal();

            for (int i = 2; i > decimals; i--)
                format = (CurrencyFormat)format.DecreaseDecimal();

            return format.GetFormattedValue(number).ToString();
            
        }

        public static object Code(string text) {

            if (text == null || text.Length == 0)
                return Errors.ValueError;

            // Returns the UTF-16 code unit of the first character, e.g. 65 for "A".
            return (int)text[0];
        }


        /// <summary>
        /// Drops control characters, such as line breaks and tabs, and keeps everything else.
        /// </summary>
        public static string Clean(string text) {

            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
                if (!char.IsControl(c))
                    sb.Append(c);

            return sb.ToString();
        }

        public static bool Exact(string text1, string text2) {
            return text1 == text2;
        }

        /// <summary>
        /// Builds a pattern such as "#,##0.00" for decimals 2 ("0.00" when no_commas is true); when
        /// decimals is zero or negative no digit follows the point.
        /// </summary>
        public static object Fixed(double number, [Optional(2)] int decimals, [Optional(false)]bool no_commas) {

            StringBuilder sb = new StringBuilder(no_commas ? "0." : "#,##0.");
            int l; for (l = 0; l < decimals; l++) sb.Append("0");

            object result = new NumberFormat(sb.ToString()).GetFormattedValue(number);

            return result.ToString();
        }

        public static int Len(string text) {
            return text.Length;
        }

        public static object Mid(string text, int start_num, int num_chars) {

            if (num_chars < 0 || start_num <= 0)
                return Errors.ValueError;

            if (0 == num_chars || start_num > text.Length)
                return "";

            // The length is clipped to what remains, so Mid("hello",4,10) takes 2 characters,
            // "lo".
            return text.Substring(start_num - 1, Math.Min(num_chars, text.Length - start_num + 1));
        }


        public static string Proper(string text) {

            StringBuilder sb = new StringBuilder();

            char pc = '\0';
            foreach (char c in text) {

                // A letter is uppercased unless the previous character is a letter, so "o'neil
                // 2nd" becomes "O'Neil 2Nd".
                if (char.IsLetter(c))
                    if (char.IsLetter(pc))
                        sb.Append(char.ToLower(c));
                    else
                        sb.Append(char.ToUpper(c));
                else
                    sb.Append(c);

                pc = c;
            }

            return sb.ToString();
        }

        public static string Replace(string old_text, int start_num, int num_chars, string new_text) {

            string part1 = "";
            // Keeps the characters before start_num, then new_text, then whatever follows the
            // num_chars replaced characters, so Replace("abcdef",3,2,"X") gives "ab"+"X"+"ef".
            if (start_num > 1)
                part1 = old_text.Substring(0, Math.Min(start_num - 1, old_text.Length));

            string part2 = "";
            if (start_num - 1 + num_chars < old_text.Length)
                part2 = old_text.Substring(start_num - 1 + num_chars, old_text.Length - (start_num - 1 + num_chars));

            return part1 + new_text + part2;

        }

        public static object Rept(string text, int number_times) {

            StringBuilder sb = new StringBuilder();

            if (number_times < 0)
                return Errors.ValueError;

            for (int i = 0; i < number_times; i++)
                sb.Append(text);

            return sb.ToString();
        }


        public static string Substitute(string text, string old_text, string new_text, [Optional(-1)]int instance_num) {
            // An empty old_text bypasses String.Replace, which rejects an empty search string, and
            // goes through Split instead.
            if (instance_num == -1 && old_text.Length > 0)
                return text.Replace(old_text, new_text);

            StringBuilder sb = new StringBuilder();
            System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>(Split(text, old_text));
            for (int i = 0; i < parts.Count; i++) {
                sb.Append(parts[i]);
                // Nothing follows the last part; between parts, occurrence instance_num gets
                // new_text and every other keeps old_text, so Substitute("a-b-c","-","+",2) gives
                // "a-b+c".
                if (i == parts.Count - 1)
                    break;
                else if (i == instance_num - 1)
                    sb.Append(new_text);
                else
                    sb.Append(old_text);

            }
            return sb.ToString();
        }

        static System.Collections.Generic.IEnumerable<string> Split(string s, string sep) {

            int startIndex = 0;
            // An empty separator yields the whole string as one part, and a trailing separator
            // yields a final empty part, so Split("a-","-") gives "a" and "".
            int endIndex = sep.Length == 0 ? -1 : s.IndexOf(sep);
            while (endIndex != -1) {
                yield return s.Substring(startIndex, endIndex - startIndex);
                startIndex = endIndex + sep.Length;
                endIndex = s.IndexOf(sep, startIndex);
            }
            if (startIndex >= s.Length) yield return "";
            else
                yield return s.Substring(startIndex, s.Length - startIndex);
        }

        /// <summary>
        /// Strings pass through unchanged; null and any other value give "".
        /// </summary>
        public static string T([AccessCellValue]object o) {
            // A cell reference is unwrapped to its value first, so a cell holding text returns
            // that text.
            if (o is ICell)
                o = ((ICell)o).Value;

            if (null == o) return "";

            return o is string ? (string)o : "";
        }



        public static string Text([WorksheetContext] IWorksheet context, [AccessCellValue(AcceptNull = true)]object value, string format_text) {

            Format format = Format.Parse(format_text);
            // Date and time patterns first convert the value to DateTime through the worksheet, so
            // a serial number can be shown as a date; other patterns format the value as given.
            if (format is DateTimeFormat) {
                DateTime dateTime = context.ChangeType<DateTime>(value);
                return format.GetFormattedValue(dateTime).ToString();
            }

            return format.GetFormattedValue(value).ToString();
        }

        public static string Trim(string text) {
            return text.Trim();
        }

        /// <summary>
        /// Tries a number first, then a date converted through the worksheet to its serial value;
        /// text that is neither throws.
        /// </summary>
        public static double Value([WorksheetContext] IWorksheet ws, string text) {
            double d;
            if (double.TryParse(text, out d))
                return d;

            DateTime dt;
            if (DateTime.TryParse(text, out dt))
                return ws.ChangeType<double>(dt);

            throw new NotSupportedException();
        }

        public static string Left(string text, [Optional(1)]int num_chars) {

            // A count past the end returns the whole text instead of reaching Substring with too
            // large a length.
            if (num_chars > text.Length)
                return text;

            return text.Substring(0, num_chars);
        }

        public static string Right(string text, [Optional(1)]int num_chars) {

            if (num_chars > text.Length)
                return text;

            return text.Substring(text.Length - num_chars, num_chars);
        }

        public static string Char(int code) {
            return ((char)code).ToString();
        }

        public static string Concatenate(string[] text) {
            return string.Concat(text);
        }

        public static object Find(string find_text, string within_text, [Optional(1)] int start_num) {

            // start_num is one-based and the match index is converted back to one-based, so
            // Find("l","hello") gives 3.
            int index = within_text.IndexOf(find_text, start_num - 1);
            if (index >= 0)
                return index + 1;

            return Errors.ValueError;
        }
        
    }
}
