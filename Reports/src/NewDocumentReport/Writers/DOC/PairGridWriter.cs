/*
 * Writes a pair grid by placing its bookmark and passing it, as a Grid, to a new GridWriter.
 */
using Reports.NewDocumentReport.Elements.Grids;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class PairGridWriter : ElementWriter<PairGrid>
    {
        public override void Write(PairGrid element, Repo repo)
        {
            repo.PutBookmark(element.Id);

            new GridWriter().Write(element, repo);
        }
    }
}
