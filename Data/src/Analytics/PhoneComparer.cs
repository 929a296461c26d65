using System.Collections.Generic;

namespace Data.Analytics
{
    /// <summary>
    /// Phone numbers are equal when their endings (AnalyticsHelper.GetPhoneEnding) are, so a number
    /// with and without its country prefix counts once.
    /// </summary>
    public class PhoneComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            if (x == null || y == null)
                return x == y;
            return AnalyticsHelper.GetPhoneEnding(x) == AnalyticsHelper.GetPhoneEnding(y);
        }

        public int GetHashCode(string obj)
        {
            return obj == null ? 0 : AnalyticsHelper.GetPhoneEnding(obj).GetHashCode();
        }
    }
}
