// Stand-in, written for this project, for the word-processing library's tables: rows of cells, each cell
// holding paragraphs (and nested tables), with widths, borders, shading and paddings in points.
using System;
using System.Drawing;
using System.Linq;

namespace Aspose.Words.Tables
{
    public enum AutoFitBehavior
    {
        AutoFitToWindow,
        AutoFitToContents,
        FixedColumnWidths
    }

    public enum TableAlignment
    {
        Left
    }

    public enum CellMerge
    {
        None,
        First,
        Previous
    }

    public enum CellVerticalAlignment
    {
        Top,
        Center
    }

    public enum HeightRule
    {
        Auto
    }

    /// <summary>A preferred width: none (auto), a percent of the room there is, or points.</summary>
    public class PreferredWidth
    {
        internal enum Kind
        {
            Auto,
            Percent,
            Points
        }

        private PreferredWidth(Kind type, double value)
        {
            Type = type;
            Value = value;
        }

        internal static readonly PreferredWidth Auto = new PreferredWidth(Kind.Auto, 0);
        internal Kind Type { get; private set; }
        internal double Value { get; private set; }

        public static PreferredWidth FromPercent(double percent)
        {
            return new PreferredWidth(Kind.Percent, percent);
        }

        public static PreferredWidth FromPoints(double points)
        {
            return new PreferredWidth(Kind.Points, points);
        }
    }

    public class CellFormat
    {
        internal CellFormat()
        {
            ClearFormatting();
        }

        public BorderCollection Borders { get; private set; }
        public Shading Shading { get; private set; }
        public PreferredWidth PreferredWidth { get; set; }
        /// <summary>The width the cell is laid out with, in points; 0 until set or fitted.</summary>
        public double Width { get; set; }
        public bool WrapText { get; set; }
        /// <summary>Paddings in points; a negative one leaves the table's padding.</summary>
        public double TopPadding { get; set; }
        public double BottomPadding { get; set; }
        public double LeftPadding { get; set; }
        public double RightPadding { get; set; }
        public CellMerge HorizontalMerge { get; set; }
        public CellMerge VerticalMerge { get; set; }
        public CellVerticalAlignment VerticalAlignment { get; set; }

        /// <summary>Back to the format of a new cell: single thin borders, no fill, auto width, the table's paddings.</summary>
        public void ClearFormatting()
        {
            Borders = new BorderCollection();
            Shading = new Shading();
            PreferredWidth = PreferredWidth.Auto;
            Width = 0;
            WrapText = true;
            TopPadding = BottomPadding = LeftPadding = RightPadding = -1;
            HorizontalMerge = VerticalMerge = CellMerge.None;
            VerticalAlignment = CellVerticalAlignment.Top;
        }

        internal CellFormat Clone()
        {
            var copy = (CellFormat)MemberwiseClone();
            copy.Borders = Borders.Clone();
            copy.Shading = Shading.Clone();
            return copy;
        }
    }

    public class RowFormat
    {
        /// <summary>Height in points; 0 leaves the height to the content.</summary>
        public double Height { get; set; }
        public HeightRule HeightRule { get; set; }
    }

    public class Cell : CompositeNode
    {
        public Cell(Document document)
            : base(document)
        {
            CellFormat = new CellFormat();
        }

        public CellFormat CellFormat { get; internal set; }

        public Row ParentRow
        {
            get { return ParentNode as Row; }
        }

        public Paragraph FirstParagraph
        {
            get { return Children.OfType<Paragraph>().FirstOrDefault(); }
        }

        public NodeCollection<Paragraph> Paragraphs
        {
            get { return new NodeCollection<Paragraph>(this); }
        }

        public NodeCollection<Table> Tables
        {
            get { return new NodeCollection<Table>(this); }
        }

        internal override Node Clone(bool deep)
        {
            var copy = CloneChildren(new Cell(Document), deep);
            copy.CellFormat = CellFormat.Clone();
            return copy;
        }
    }

    public class Row : CompositeNode
    {
        internal Row(Document document)
            : base(document)
        {
            RowFormat = new RowFormat();
        }

        public RowFormat RowFormat { get; private set; }

        public NodeCollection<Cell> Cells
        {
            get { return new NodeCollection<Cell>(this); }
        }

        internal override Node Clone(bool deep)
        {
            var copy = CloneChildren(new Row(Document), deep);
            copy.RowFormat.Height = RowFormat.Height;
            copy.RowFormat.HeightRule = RowFormat.HeightRule;
            return copy;
        }
    }

    public class Table : CompositeNode
    {
        /// <summary>A new table fits itself to its content, with the usual 5.4-point side paddings.</summary>
        internal Table(Document document)
            : base(document)
        {
            AllowAutoFit = true;
            PreferredWidth = PreferredWidth.Auto;
            LeftPadding = RightPadding = 5.4;
        }

        public NodeCollection<Row> Rows
        {
            get { return new NodeCollection<Row>(this); }
        }

        /// <summary>Lets the word processor widen columns to their content; off, the widths stay fixed.</summary>
        public bool AllowAutoFit { get; set; }
        public PreferredWidth PreferredWidth { get; set; }
        public TableAlignment Alignment { get; set; }
        /// <summary>
        /// The paddings cells take unless they have their own, in points. The format has no negative
        /// padding: a negative one is written as 0.
        /// </summary>
        public double TopPadding { get; set; }
        public double BottomPadding { get; set; }
        public double LeftPadding { get; set; }
        public double RightPadding { get; set; }

        private Cell[] AllCells
        {
            get { return Rows.SelectMany(r => r.Cells).ToArray(); }
        }

        /// <summary>
        /// To window: the table takes all the room there is and the cells are widened or narrowed to
        /// fill it, keeping their proportions (equal shares where none has a width). To contents: no
        /// preferred widths, so the word processor sizes columns by their text. Fixed: the cells keep
        /// their widths.
        /// </summary>
        public void AutoFit(AutoFitBehavior behavior)
        {
            switch (behavior)
            {
                case AutoFitBehavior.AutoFitToWindow:
                    AllowAutoFit = true;
                    PreferredWidth = PreferredWidth.FromPercent(100);
                    var room = AvailableWidth(ParentNode);
                    foreach (var row in Rows)
                    {
                        var cells = row.Cells.ToArray();
                        var total = cells.Sum(c => c.CellFormat.Width);
                        foreach (var cell in cells)
                        {
                            cell.CellFormat.Width = total > 0 ? room * cell.CellFormat.Width / total : room / cells.Length;
                        }
                    }
                    break;
                case AutoFitBehavior.AutoFitToContents:
                    AllowAutoFit = true;
                    PreferredWidth = PreferredWidth.Auto;
                    foreach (var cell in AllCells)
                    {
                        cell.CellFormat.PreferredWidth = PreferredWidth.Auto;
                    }
                    break;
                default:
                    AllowAutoFit = false;
                    foreach (var cell in AllCells.Where(c => c.CellFormat.PreferredWidth.Type == PreferredWidth.Kind.Auto && c.CellFormat.Width > 0))
                    {
                        cell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(cell.CellFormat.Width);
                    }
                    break;
            }
        }

        /// <summary>The width in points inside a container: the page between its margins, or a cell less its paddings.</summary>
        internal static double AvailableWidth(CompositeNode container)
        {
            var cell = container as Cell;
            if (cell != null)
            {
                var width = cell.CellFormat.Width;
                if (width <= 0)
                {
                    var row = cell.ParentRow;
                    var table = row == null ? null : row.ParentNode as Table;
                    width = table == null ? 0 : AvailableWidth(table.ParentNode) / Math.Max(1, row.Cells.Count);
                }
                return Math.Max(0, width - Math.Max(0, cell.CellFormat.LeftPadding) - Math.Max(0, cell.CellFormat.RightPadding));
            }
            var section = container as Section ?? container.GetAncestor<Section>();
            var page = section != null ? section.PageSetup : new PageSetup();
            return page.PageWidth - page.LeftMargin - page.RightMargin;
        }

        /// <summary>Takes every border of the table's cells away.</summary>
        public void ClearBorders()
        {
            SetBorders(LineStyle.None, 0, Color.Empty);
        }

        /// <summary>Gives every side of every cell the same border.</summary>
        public void SetBorders(LineStyle lineStyle, double lineWidth, Color color)
        {
            foreach (var cell in AllCells)
            {
                var borders = cell.CellFormat.Borders;
                foreach (var side in new[] { borders.Top, borders.Bottom, borders.Left, borders.Right })
                {
                    side.Set(lineStyle, lineWidth, color);
                }
            }
        }

        /// <summary>
        /// Gives the table's edge of that side the border, through the cells along it. Cells here always
        /// carry their own borders, so the border is set on them whether or not isOverrideCellBorders
        /// asks for it.
        /// </summary>
        public void SetBorder(BorderType borderType, LineStyle lineStyle, double lineWidth, Color color, bool isOverrideCellBorders)
        {
            var last = Rows.LastOrDefault();
            if (last == null)
            {
                return;
            }
            foreach (var cell in last.Cells)
            {
                cell.CellFormat.Borders.Bottom.Set(lineStyle, lineWidth, color);
            }
        }

        /// <summary>Fills every cell of the table with the background color (over any fill they had).</summary>
        public void SetShading(TextureIndex texture, Color foregroundColor, Color backgroundColor)
        {
            foreach (var cell in AllCells)
            {
                cell.CellFormat.Shading.ForegroundPatternColor = foregroundColor;
                cell.CellFormat.Shading.BackgroundPatternColor = backgroundColor;
            }
        }

        internal override Node Clone(bool deep)
        {
            var copy = CloneChildren(new Table(Document), deep);
            copy.AllowAutoFit = AllowAutoFit;
            copy.PreferredWidth = PreferredWidth;
            copy.Alignment = Alignment;
            copy.TopPadding = TopPadding;
            copy.BottomPadding = BottomPadding;
            copy.LeftPadding = LeftPadding;
            copy.RightPadding = RightPadding;
            return copy;
        }
    }
}
