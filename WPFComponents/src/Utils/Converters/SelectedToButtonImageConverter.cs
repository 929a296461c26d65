/*
 * Converter that picks a star icon for a bookmark button, depending on whether the bound item is
 * marked in the entity favorites manager. Each instance looks up the manager when it is
 * constructed, and the manager stays null in design mode. Convert maps model view models and data
 * file items to the object the manager checks, then loads the delete-star image when IsExcluded is
 * true and the add-star image otherwise. Convert and ConvertBack are virtual and the field is
 * protected, so a subclass can change the mapping.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Zalvetor.Common.Services.Infrastructure;
using Logic.Services.Media;
using Logic.Services.Reports;
using Services.Application;
using WPFComponents.Utils.Converters;

namespace WPFComponents.Utils.Converters
{
    public class SelectedToButtonImageConverter : IValueConverter
    {
        #region Fields

        /// <summary>
        /// Stays null in design mode, and Convert checks for that first.
        /// </summary>
        protected readonly ExclusionManager _bookmarkExclusionManager = null;

        #endregion

        public SelectedToButtonImageConverter()
        {
            var applicationService = ServiceManager.Get<ApplicationService>();

            if (!applicationService.IsDesignMode)
            {
                _bookmarkExclusionManager = ServiceManager.Get<ReportService>().EntityFavoritesManager;
            }
        }

        #region Implementation of IValueConverter

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without a manager, Convert returns a boolean false rather than an image.
            bool isArtifactBookmarkedIncluded = false;

            if (_bookmarkExclusionManager == null)
            {
                return isArtifactBookmarkedIncluded;
            }

            if (value != null)
            {
                // ModelVM and its subclasses are checked through their Data property, and a
                // DataFileItem through its Node.
                if (typeof(ModelPresenter.ModelVM).IsAssignableFrom(value.GetType()))
                {
                    isArtifactBookmarkedIncluded = _bookmarkExclusionManager.IsExcluded(((ModelPresenter.ModelVM)value).Data);
                }
                else if (typeof(DataFileItem).IsAssignableFrom(value.GetType()))
                {
                    DataFileItem datafileItem = value as DataFileItem;
                    if (datafileItem == null)
                    {
                        return null;
                    }
                    isArtifactBookmarkedIncluded = _bookmarkExclusionManager.IsExcluded(datafileItem.Node);
                }
                else if (value.GetType().IsAssignableFrom(typeof(ModelPresenter.ContactModelVM)))
                {
                    isArtifactBookmarkedIncluded = _bookmarkExclusionManager.IsExcluded(((ModelPresenter.ModelVM)value).Data);
                }
            }

            try
            {
                // Pack URI into this assembly's Resources folder. True selects the delete icon;
                // false, including null or unmatched values, selects the add icon.
                return new BitmapImage(new Uri(
                    string.Format("pack://application:,,,/WPFComponents;component/Resources/{0}", isArtifactBookmarkedIncluded ? "star_yellow_delete_16.png" : "star_yellow_add_16.png")));
            }
            catch (Exception)
            {
                // A missing or unloadable resource gives no image instead of an exception.
                return null;
            }
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
