using System;
using System.ComponentModel;
using System.Globalization;
using Common.Resources;

namespace WPFComponents.ImageTable.AdvancedSearch.Converters
{
    /// <summary>
    /// Shows a LocationsSearchMode by its localized "EnumLocationsSearchMode&lt;value&gt;" text.
    /// </summary>
    public class LocationsSearchModeToStringConverter : EnumConverter
    {
        public LocationsSearchModeToStringConverter()
            : base(typeof(LocationsSearchMode))
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is LocationsSearchMode)
            {
                return ResourceService.GetString("EnumLocationsSearchMode" + (LocationsSearchMode)value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
