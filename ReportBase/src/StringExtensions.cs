namespace ReportBase
{
    public static class StringExtensions
    {
        /// <summary>
        /// string.Format with the format first: "{0} Skype".FormatWith(name).
        /// </summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
