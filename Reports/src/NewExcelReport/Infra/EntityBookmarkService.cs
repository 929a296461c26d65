/*
 * Finds an entity's bookmark in the active project. An entity counts as bookmarked only when the
 * report service's favorites manager reports it as excluded, and its bookmark is then the first
 * one in the project whose entity id matches.
 */
using System.Linq;
using Data;
using Logic.Services.Project;
using Logic.Services.Reports;

namespace Reports.NewExcelReport.Infra
{
    public static class EntityBookmarkService
    {
        private static readonly ExclusionManager BookmarkManager = Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<ReportService>().EntityFavoritesManager;
        public static int GetBookmarkId(object entity)
        {
            if (BookmarkManager.IsExcluded(entity))
            {
                // Here the entity must implement IIdentifiable or the cast throws. When no
                // bookmark matches, the method returns 0, the same as for an unbookmarked entity.
                EntityBookmark bookmark = ProjectService.ActiveProject.EntityBookmarks.Where(b => b.Entity.Id == ((Services.IIdentifiable)entity).Id).FirstOrDefault();
                if (bookmark != null) return bookmark.BookmarkId;
            }
            return 0;
        }

        public static Data.EntityBookmark GetBookmark(object entity)
        {
            if (BookmarkManager.IsExcluded(entity))
            {
                return ProjectService.ActiveProject.EntityBookmarks.Where(b => b.Entity.Id == ((Services.IIdentifiable)entity).Id).FirstOrDefault();
            }
            return null;
        }
    }
}
