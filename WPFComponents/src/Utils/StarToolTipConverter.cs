/*
 * Turns a ModelVM or DataFileItem into a tooltip string holding the name and description of the
 * matching bookmark in the active project, or an empty string when there is nothing to show. The
 * static constructor runs once for the type and fetches the favorites manager, but leaves it null
 * in design mode, so every conversion returns empty there. The bookmark lookup runs only for
 * entities the manager reports as excluded; a model is matched by Id and a file node by Guid.
 */
using System;
using System.Linq;

using System.Windows.Data;
using Common.Resources;
using Data;
using Data.Files;
using Data.Models;
using Logic.Services.Media;
using Logic.Services.Project;
using Logic.Services.Reports;
using Utils.Collections;
using WPFComponents.ModelPresenter;

namespace WPFComponents.Utils
{
    public class StarToolTipConverter : IValueConverter
    {
        static private readonly ExclusionManager BookmarkExclusionManager;

        static StarToolTipConverter()
        {
            var appService = Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<global::Services.Application.ApplicationService>();
            if (!appService.IsDesignMode)
            {
                BookmarkExclusionManager = Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<ReportService>().EntityFavoritesManager;
            }
        }

        /// <summary>
        /// Validate which object type is right for the converter(ModelVM\DataFileItem)
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            EntityBookmark entityBookmark = null;
            if (BookmarkExclusionManager == null)
            {
                return string.Empty;
            }

            if (value == null)
            {
                return string.Empty;
            }

            if (value is ModelVM)
            {
                Model model = (value as ModelVM).Data;

                if (model == null)
                {
                    return string.Empty;
                }
                if (BookmarkExclusionManager.IsExcluded(model))
                {
                    entityBookmark = ProjectService.ActiveProject.EntityBookmarks.Where(b => b.Entity.Id == model.Id).FirstOrDefault();
                }
            }
            else if (value is DataFileItem)
            {
                Node node = (value as DataFileItem).Node;
                
                if (node == null)
                {
                    return string.Empty;
                }
                else if (BookmarkExclusionManager.IsExcluded(node))
                {
                    entityBookmark = ProjectService.ActiveProject.EntityBookmarks.Where(b => b.Entity.Id == node.Guid).FirstOrDefault();
                }
            }

            // Also reached for values of any other type, and for entities that are not excluded or
            // have no matching bookmark. FirstOrDefault takes the first bookmark when several
            // share the same Id.
            if (entityBookmark == null)
            {
                return string.Empty;
            }

            // For a bookmark named Main with the description Entry, this gives the localized name
            // label, ": Main ", a line break, then the localized description label and ": Entry".
            return string.Format("{0}: {1} \n{2}: {3}",
                ResourceService.GetString("GlobalName"),
                entityBookmark.Name,
                ResourceService.GetString("GlobalDescription"),
                entityBookmark.Description);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way only; a binding that tries to write back throws.
            throw new NotSupportedException();
        }
    }
}
