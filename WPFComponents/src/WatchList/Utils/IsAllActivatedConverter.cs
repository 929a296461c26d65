/*
 * Yields true only when the bound collection is non-empty and every item has IsLoadAutomatic set.
 * For example, three lists with two set give false, and a null or empty collection gives false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WPFComponents.WatchList.ViewModels;
using System.Windows.Data;

namespace WPFComponents.WatchList.Utils
{
    public class IsAllActivatedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            var wls = value as IEnumerable;

            // Cast throws as soon as an element is not a WatchListViewModel.
            var list = wls.Cast<WatchListViewModel>();

            var size = list.Count();
            
            if (size == 0)
            {
                return false;
            }

            var activatedSize = list.Where(w => w.IsLoadAutomatic).Count();

            return activatedSize == size;
        }

        #region IValueConverter Members

        /// <summary>
        /// One-way only; this returns null instead of converting back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
