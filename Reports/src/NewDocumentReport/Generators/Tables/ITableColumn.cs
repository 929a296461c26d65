/*
 * Describes one report table column: its header name, row number, width, alignment, color and
 * layout flags.
 */
using Data.Models;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Tables;

namespace Reports.NewDocumentReport.Generators.Tables
{
    public interface ITableColumn
    {
        int RowNumber { get; }
        string Name { get; }
        /// <summary>
        /// Takes the row item as object, so the item type the column expects is not checked at
        /// compile time.
        /// </summary>
        IElement GetContent(object item);
        double Width { get; }
        CellAlignment Alignment { get; }
        bool IsCategorized { get; set; }
        System.Drawing.Color ColumnColor { get; set; }
        bool NoPadding { get; }
    }
}
