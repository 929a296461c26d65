/*
 * Renders a "back" column for bookmark tables: each bookmark row gets a goto icon linking to the
 * star placed beside the bookmarked entity, and a null row gets a blank cell.
 */
using Data;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;
using Common.Resources;

namespace Reports.NewDocumentReport.Columns
{
    public class GoToColumn : TableColumn<EntityBookmark, IElement>
    {
        public GoToColumn()
            : base(
                ResourceService.GetString("GlobalBack"),
                GetGotoElement, WIDTH, CellAlignment.Center)
        {
        }

        public const int WIDTH = 50;

        private static IElement GetGotoElement(EntityBookmark g)
        {
            if (g != null)
            {
                var gotoIcon = new IconElement(null, "goto");

                // Targets "goto_" plus BookmarkId, which is the Id of the star in the bookmark
                // columns. It takes the Id "entity_" plus the same id, which those stars link to,
                // so the two form a round trip. PageIndex is set to 1.
                var elem = new InternalReference(gotoIcon, "goto_" + g.BookmarkId)
                    {
                        Id="entity_"+g.BookmarkId,
                        PageIndex = 1
                    };
                
                return elem;
            }

            return new StringElement(" ");


        }
    }
}
