/*
 * Looks up a localized name for an enum value under the key "{TypeName}Enum{Value}", such as
 * "ColorEnumRed", and falls back to the value's own name.
 */
using System;
using Common.Resources;

namespace Reports.Utils
{
    internal static class EnumHelper
    {
        public static String ToLocalizedString(this Enum enumObject)
        {
            Type enumType = enumObject.GetType();
            if (!enumType.IsEnum)
                return enumObject.ToString();

            String strKey = String.Format("{0}Enum{1}", enumType.Name, enumObject);
            String strValue = ResourceService.GetString(strKey);
            // A lookup that returns the key itself is treated as a missing resource.
            return (strKey == strValue) ? enumObject.ToString() : strValue;
        }
    }
}
