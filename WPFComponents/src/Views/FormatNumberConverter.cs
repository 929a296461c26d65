using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Common.Resources;
using Data;
using Data.Store;

namespace WPFComponents.Views
{
    public class FormatNumberConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Returns an empty string when the parameter is empty. A null parameter throws
        /// inside the try block and also produces an empty string.
        /// </summary>
        public object Convert(object value, Type targetType, object formatParameter, CultureInfo culture)
        {
            string ret = String.Empty;
            try
            {
				string formatSyntax = formatParameter.ToString();

				if (!string.IsNullOrEmpty(formatSyntax))
				{
					return string.Format(formatSyntax, value);
				}
            }
            catch (Exception)
            { }
            
            return ret;
        }

		/// <summary>
		/// One-way converter only.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
        #endregion IValueConverter Members
	}
    
}
