///
/// ExString.cs
///

namespace Utilities.Extensions
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Collections.Generic;

    ///
    /// String data type extension class
    ///
    public static class ExString
    {
        ///
        /// 获取指定的子字符串
        ///
        /// <param name="source">源字符串</param>
        /// <param name="startStr">子字符串开始的字符</param>
        /// <param name="endStr">子字符串结尾的字符</param>
        public static string Substring(this string source, string startStr, string endStr)
        {
            if (string.IsNullOrEmpty(source) ||
                string.IsNullOrEmpty(startStr) ||
                string.IsNullOrEmpty(endStr))
            {
                return string.Empty;
            }

            int nIndex, nEnd;
            if (!StringStartEnd(source, startStr, endStr, out nIndex, out nEnd))
            {
                return string.Empty;
            }
            return source.Substring(nIndex, nEnd - nIndex);
        }

        ///
        /// 获取指定子字符串的起始位置
        ///
        /// <param name="source">源字符串</param>
        /// <param name="startStr">子字符串开始的字符</param>
        /// <param name="endStr">子字符串结尾的字符</param>
        /// <param name="startIdx">子字符串开始位置</param>
        /// <param name="endIdx">子字符串结束位置</param>
        public static bool StringStartEnd(this string source, string startStr, string endStr,
            out int startIdx, out int endIdx)
        {
            startIdx = endIdx = -1;
            if (string.IsNullOrEmpty(source) ||
                string.IsNullOrEmpty(startStr) ||
                string.IsNullOrEmpty(endStr))
            {
                return false;
            }

            startIdx = source.IndexOf(startStr, 0);
            if (-1 != startIdx)
            {
                endIdx = source.IndexOf(endStr, startIdx + startStr.Length);
                if (-1 != endIdx)
                {
                    endIdx = endIdx + endStr.Length;
                    return true;
                }
            }
            return false;
        }

        ///
        /// Support match case sensive etc.
        ///
        /// <param name="string1">string 1 to compare</param>
        /// <param name="string2">string 2 to compare</param>
        /// <param name="isCaseSensitive">whether the string is case sensitive</param>
        /// <param name="isMatchWholeWord">whether the string is match while word.
        /// for example: "Hello Worlds", "World" will return false if the 'isMathWholeWord' is set to true
        /// otherwise it will return true</param>
        public static bool EqualsTo(this string string1, string string2,
           bool isCaseSensitive, bool isMatchWholeWord)
        {
            // only one of them is null or empty
            if (string.IsNullOrEmpty(string1) ^ string.IsNullOrEmpty(string2))
                return false;

            // both of them are null or empty
            if (string.IsNullOrEmpty(string1) && string.IsNullOrEmpty(string2))
                return true;

            // (background) the if may the case sensitive
            bool isEquals = string1.IndexOf(string2, isCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
            if (!isMatchWholeWord)
                return isEquals;

            RegexOptions options = isCaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            Regex regEx = new Regex(String.Format(@"\b{0}\b", Regex.Escape(string2)), options);
            isEquals = regEx.IsMatch(string1);

            return isEquals;
        }

        ///
        /// Compare the source string to a set of strings
        ///
        /// <param name="source">source string</param>
        /// <param name="compareTo">a set of strings to compare</param>
        /// <param name="ignoreCase">set a flag indicating whether ignore case</param>
        public static string CompareToMultiple(this string source, IEnumerable<string> compareTo, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(source) || null == compareTo)
                return null;

            return compareTo.FirstOrDefault(s => s.Equals(source, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
        }// end method CompareToMultiple

    }// end class ExString

}// end namespace Utilities.Extensions
