/*
 * Renders the "*" column for exported file nodes, showing a star for a node that has a matching
 * entity bookmark in the project. Unless links are disabled, the star is wrapped in an internal
 * reference to that bookmark. The constructor writes the project's bookmarks and the link flag
 * into static fields, which the static GetBookmarkedElement reads for each row.
 */
using System.Linq;
using System.Collections.Generic;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Data.Files;
using Logic.Services.Reports;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;
using ReportBase;

namespace Reports.NewDocumentReport.Columns
{
    public class DataFilesBookmarkColumn : TableColumn<ExportedNode, IElement>
    {
        private static readonly ReportService ReportService = ServiceManager.Get<ReportService>();
        public const int WIDTH = 28;

        /// <summary>
        /// Static, so the most recently constructed column sets the bookmarks and flag for all
        /// instances.
        /// </summary>
        private static IEnumerable<EntityBookmark> _projectBookmarks;
        private static bool _disableLink;

        public DataFilesBookmarkColumn(ProjectState project, bool disableLink = false)
            : base("*", GetBookmarkedElement, WIDTH, CellAlignment.Center)
        {
            _projectBookmarks = project.EntityBookmarks;
            _disableLink = disableLink;
        }

        private static IElement GetBookmarkedElement(ExportedNode enode)
        {
            // The check runs on the wrapped Node, not on the ExportedNode itself.
            var isBookmarked = ReportService.EntityFavoritesManager.IsExcluded(enode.Node);

            IElement returnElement = new StringElement(" ");


            if (isBookmarked)
            {
                // Only bookmarks whose Entity is a Node are compared with the row's node, using
                // the == operator; the first match is used.
                var bm = _projectBookmarks.Where(b => b.Entity is Node && (Node)b.Entity == enode.Node).FirstOrDefault();

                if (bm != null)
                {
                    var starIcon = new IconElement(null, "star") { Id = "goto_" + bm.BookmarkId };
                    if (_disableLink)
                    {
                        return starIcon;
                    }


                    // A new star icon is built for the link rather than reusing starIcon. Both
                    // carry the Id "goto_" plus BookmarkId, and the link targets "entity_" plus
                    // the same id.
                    var iref = new InternalReference(new IconElement(null, "star") { Id = "goto_" + bm.BookmarkId }, "entity_" + bm.BookmarkId);
                    iref.Id = "goto_" + bm.BookmarkId;
                    return iref;
                }
            }


            return returnElement;
        }
    }
}
