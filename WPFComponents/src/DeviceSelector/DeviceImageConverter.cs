/*
 * Binding converter that turns a device name, device definition, decoding method or its chain
 * connector into a device image from the icon service. It falls back to a generic phone image for
 * methods without devices.
 */
using Zalvetor.Physical.Chains.Domain;
using System;
using System.Globalization;
using System.Windows.Data;

namespace WPFComponents.DeviceSelector
{
    /// <summary>
    /// Device image converter,
    /// Convert string value to image source
    /// </summary>
    public class DeviceImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The "generic" converter parameter wins over any value, so a binding can force
                // the generic image.
                if (parameter is string && (string)parameter == "generic")
                {
                    return IconUtil.IconService.GenericPhoneSource;
                }

                if (value is string)
                {
                    return IconUtil.IconService.GetDeviceImageSource((string)value);
                }

                if (value is DeviceDefinition)
                {
                    return IconUtil.IconService.GetDeviceImageSource(((DeviceDefinition)value).Name);
                }

                if (value is DecodingMethodChainConnector)
                {
                    var connector = value as DecodingMethodChainConnector;
                    var method = connector.DecodingMethod;
                    // Only the first device of the method decides the image. A method with no
                    // devices gets the generic image.
                    if (method.Devices.Count > 0)
                    {
                        return IconUtil.IconService.GetDeviceImageSource(method.Devices[0].DeviceDefinition.Name);
                    }
                    return IconUtil.IconService.GenericPhoneSource;
                }

                if (value is DecodingMethodDefinition)
                {
                    var method = value as DecodingMethodDefinition;
                    if (method.Devices.Count > 0)
                    {
                        return IconUtil.IconService.GetDeviceImageSource(method.Devices[0].DeviceDefinition.Name);
                    }
                    return IconUtil.IconService.GenericPhoneSource;
                }
            }
            catch (Exception)
            {
            }

            // Any exception from the lookups, a null value, or a type not listed above ends here
            // with null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way, and a two-way binding that reaches this throws.
            throw new NotImplementedException();
        }
    }
}
