/*
 * Reuses the grid rendering for pair grids, reporting PairGrid as its target type and adding the
 * "pair-grid" class next to "grid" on the table.
 */
namespace Reports.NewDocumentReport.Writers.HTML
{
    using Reports.NewDocumentReport.Elements.Grids;

    public class PairGridWriter : GridWriter
    {
        public override System.Type TargetType
        {
            get
            {
                return typeof(PairGrid);
            }
        }

        protected override string CssClass
        {
            get
            {
                return "grid pair-grid";
            }
        }
    }
}
