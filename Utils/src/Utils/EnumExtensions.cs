using System;

namespace Utils
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The value with the bits of flag set as well, e.g. Public.AddFlag(Static) gives
        /// Public | Static.
        /// </summary>
        public static T AddFlag<T>(this T value, T flag) where T : struct, Enum
        {
            if (Type.GetTypeCode(Enum.GetUnderlyingType(typeof(T))) == TypeCode.UInt64)
                return (T)Enum.ToObject(typeof(T), Convert.ToUInt64(value) | Convert.ToUInt64(flag));
            return (T)Enum.ToObject(typeof(T), Convert.ToInt64(value) | Convert.ToInt64(flag));
        }
    }
}
