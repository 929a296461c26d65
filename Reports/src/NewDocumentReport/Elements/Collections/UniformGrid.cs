/*
 * Lays out its items as a grid with a fixed column count and one cell color. The shorter
 * constructors default to two columns and a transparent cell color.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Reports.NewDocumentReport.Elements.Collections
{
    public class UniformGrid : CollectionElement
    {
        public int Columns { get; set; }
        public Color CellsColor { get; set; }

        public UniformGrid(params IElement[] items)
            : this(2, items)
        { }

        public UniformGrid(int cols, params IElement[] items)
            : this(cols, Color.Transparent, items)
        { }

        public UniformGrid(int cols, Color cellsColor, params IElement[] items)
        {
            Columns = cols;
            this.AddRange(items);
            CellsColor = cellsColor;
        }
    }
}
