/*
 * Maps sound names written as strings onto SystemSounds members, for SystemSound properties set in
 * XAML or in design tools. It offers tools a fixed list of four names. Those names are accepted
 * case-insensitively, along with the SystemSounds member names as aliases.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Media;

namespace LorroTix.WpfComponents.TriggerActions
{
    public class SystemSoundTypeConverter : TypeConverter
    {
        #region fields

        /// <summary>
        /// Friendly names offered to designers; the aliases Hand, Asterisk and Exclamation also
        /// convert but are not listed.
        /// </summary>
        private static StandardValuesCollection _values;

        #endregion fields

        #region initialization

        static SystemSoundTypeConverter()
        {
            _values = new StandardValuesCollection(new[]
              {
                "Error",
                "Information",
                "Question",
                "Warning",
              });
        }

        #endregion initialization

        #region overriden methods

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted as input. ConvertTo is not overridden, so converting a
            // sound back to text falls to the base TypeConverter.
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Comparison ignores case, so "warning" and "EXCLAMATION" both yield
        /// SystemSounds.Exclamation.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var inputValue = value as string;
            if (!string.IsNullOrEmpty(inputValue))
            {
                if (inputValue.Equals("Error", StringComparison.OrdinalIgnoreCase) ||
                    inputValue.Equals("Hand", StringComparison.OrdinalIgnoreCase))
                {
                    return SystemSounds.Hand;
                }
                else if (inputValue.Equals("Information", StringComparison.OrdinalIgnoreCase) ||
                         inputValue.Equals("Asterisk", StringComparison.OrdinalIgnoreCase))
                {
                    return SystemSounds.Asterisk;
                }
                else if (inputValue.Equals("Warning", StringComparison.OrdinalIgnoreCase) ||
                         inputValue.Equals("Exclamation", StringComparison.OrdinalIgnoreCase))
                {
                    return SystemSounds.Exclamation;
                }
                else if (inputValue.Equals("Question", StringComparison.OrdinalIgnoreCase))
                {
                    return SystemSounds.Question;
                }
            }

            // Null, empty, non-string and unknown inputs all return null, so a misspelled name
            // gives a null sound instead of a parse error.
            return null;
        }

        /// <summary>
        /// Returning true tells tools that only the listed names are valid, so they offer a closed
        /// choice.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return _values;
        }

        #endregion overriden methods
    }
}
