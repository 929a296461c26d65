/*
 * Writes a grid as a table through repo.WriteTableBasedElement after its bookmark; an empty grid
 * writes nothing, not even the bookmark.
 */
using Reports.NewDocumentReport.Elements.Grids;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class GridWriter : ElementWriter<Grid>
    {
        public override void Write(Grid element, Repo repo)
        {
            if (element.Count == 0)
                return;

            repo.PutBookmark(element.Id);
            
            repo.WriteTableBasedElement(element);
        }
    }
}
