/*
 * Renders a narrow, centered "*" column that shows a star icon for a model found among the
 * project's entity bookmarks, optionally as a link to that bookmark's entry. The constructor
 * stores the project's bookmarks and the link flag in static fields, which the static extraction
 * method GetBookmarkedElement reads for each row.
 */
using System.Linq;
using System.Collections.Generic;
using Logic.Services.Reports;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Data.Models;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Columns
{
    public class BookmarkColumn : TableColumn<Model, IElement>
    {
        private static readonly ReportService ReportService = ServiceManager.Get<ReportService>();
        public const int WIDTH = 28;

        /// <summary>
        /// Static, so each new column replaces the bookmarks and flag seen by every instance.
        /// </summary>
        private static IEnumerable<EntityBookmark> _projectBookmarks;
        private static bool _disableLink;

        public BookmarkColumn(ProjectState project, bool disableLink = false)
            : base("*", GetBookmarkedElement, WIDTH, CellAlignment.Center)
        {
            _projectBookmarks = project.EntityBookmarks;
            _disableLink = disableLink;
        }

        private static IElement GetBookmarkedElement(Model model)
        {
            // The bookmark list is searched only when IsExcluded returns true; otherwise, or when
            // no bookmark's Entity is this model, the cell holds a single space.
            var isBookmarked = ReportService.EntityFavoritesManager.IsExcluded(model);

            IElement returnElement = new StringElement(" ");


            if (isBookmarked)
            {
                var bm = _projectBookmarks.Where(b => b.Entity as Model == model).FirstOrDefault();

                if (bm != null)
                {
                    // The star's Id, "goto_" plus BookmarkId, is the target GoToColumn links back
                    // to. The reference points at "entity_" plus the same id, the Id GoToColumn
                    // gives its icon.
                    var starIcon = new IconElement(null, "star") { Id = "goto_" + bm.BookmarkId };
                    if (_disableLink)
                    {
                        return starIcon;
                    }

                    return new InternalReference(starIcon, "entity_" + bm.BookmarkId) { Id = "goto_" + bm.BookmarkId };
                }
            }


            return returnElement;
        }
    }
}
