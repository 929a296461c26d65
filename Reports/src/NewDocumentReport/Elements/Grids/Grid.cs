/*
 * Holds a grid's rows together with optional column definitions, a grid-line color and a cell
 * color, with the rows kept in the inherited collection; all three values are set only by the
 * constructors.
 */
using System.Drawing;

namespace Reports.NewDocumentReport.Elements.Grids
{
    public class Grid : Collections.CollectionElement<Row>
    {

        #region Properties

        public ColumnDefs Defs { get; private set; }

        public Color GridLineColor { get; private set; }

        public Color CellsColor { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Each shorter constructor passes down to the full one: column definitions default to null
        /// and both colors default to Transparent.
        /// </summary>
        public Grid(params Row[] rows) : this(null, rows) { }

        public Grid(ColumnDefs defs, params Row[] rows) : this(defs, Color.Transparent, rows) { }

        public Grid(ColumnDefs defs, Color gridLineColor, params Row[] rows) : this(defs, gridLineColor, Color.Transparent, rows) { }

        public Grid(ColumnDefs defs, Color gridLineColor, Color cellsColor, params Row[] rows)
        {
            this.Defs = defs;
            AddRange(rows);
            GridLineColor = gridLineColor;
            CellsColor = cellsColor;
        }

        #endregion

    }
}
