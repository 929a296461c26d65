/*
 * Binding converter that turns a Node into the description text of its entity bookmark in the
 * active project. The exclusion manager is fetched once in the static constructor and is skipped
 * in design mode. Convert returns an empty string when there is no manager, no Node, no matching
 * bookmark, or any exception.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Diagnostics.CodeAnalysis;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Data.Files;
using Logic.Services.Project;
using Logic.Services.Reports;
using Services.Application;

namespace WPFComponents.Utils
{
    public class BookmarkNoteConverter : IValueConverter
    {
        private static readonly ExclusionManager BookmarkExclusionManager = null;
    
        /// <summary>
        /// Runs once, on first use of the type. In design mode the manager stays null, so the
        /// designer always gets empty strings.
        /// </summary>
        static BookmarkNoteConverter()
        {
            var applicationService = ServiceManager.Get<ApplicationService>();

            if (!applicationService.IsDesignMode)
            {
                BookmarkExclusionManager = ServiceManager.Get<ReportService>().EntityFavoritesManager;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(BookmarkExclusionManager == null)
            {
                return "";
            }

            if(value == null)
            {
                return "";
            }

            var node = value as Node;

            if(node == null)
            {
                return "";
            }

            // The description is returned only when IsExcluded is true for the node.
            bool included = BookmarkExclusionManager.IsExcluded(node);

            try
            {
                // Matches a bookmark whose entity Id equals the node's Guid, taking the first if
                // several match.
                EntityBookmark bookmark =  ProjectService.ActiveProject.EntityBookmarks.Where(b => b.Entity.Id == node.Guid).FirstOrDefault();

                if (bookmark == null)
                {
                    return "";
                }

                string description = bookmark.Description;

                return included == true ? description : "";
            }
            catch (Exception)
            {
                // Any failure while reading the active project's bookmarks gives empty text
                // instead of an exception in the binding.
                return "";
            }
      
        }

        /// <summary>
        /// One-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
