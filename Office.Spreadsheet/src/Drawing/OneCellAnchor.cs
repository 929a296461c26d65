/*
 * Anchors drawing content to a single worksheet cell, using an offset inside that cell and an
 * explicit size rather than a second cell. The offset lives in _offset, with X for columns and Y
 * for rows. The size lives in ext, which Size creates on first use; Width and Height write through
 * to it and to any shape content. Drags and left or top edge resizes change the offsets and then
 * call adjustAnchors, which walks the anchor cell across rows and columns until the offset fits.
 * ReadXmlCore and WriteXmlCore convert this state to and from a oneCellAnchor element holding
 * from, ext, content and an optional clientData.
 */
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Spreadsheet.Drawing {

    public class OneCellAnchor : Anchor {

        private System.Windows.Point _offset = new System.Windows.Point();
        private CellAddress cell;
        private Marker from;
        private PositiveSize2D ext;

        public OneCellAnchor(Worksheet worksheet, CellAddress cell) : base(worksheet){
            this.Cell = cell;
        }

        public OneCellAnchor(Cell cell) : base(cell.Worksheet) {
            this.Cell = cell.Address;
        }

        internal OneCellAnchor(Worksheet worksheet) : base(worksheet) {
        }

        public double Width {
            get { return Size.Width; }
            set {
                // Size is created on demand, so this works before any ext has been read. When the
                // content is a ShapeBase, the shape's own width is kept in step.
                Size.Width = value;
                if(Content is Office.Drawing.ShapeBase) {
                    var s = (Office.Drawing.ShapeBase)Content;
                    s.Width = value;
                }
                // ActualWidth forwards to Width, so listeners of both names are told.
                NotifyPropertyChanged("Width");
                NotifyPropertyChanged("ActualWidth");
            }
        }

        public double Height {
            get { return Size.Height; }
            set {
                Size.Height = value;
                if(Content is Office.Drawing.ShapeBase) {
                    var s = (Office.Drawing.ShapeBase)Content;
                    s.Height = value;
                }
                NotifyPropertyChanged("Height");
                NotifyPropertyChanged("ActualHeight");
            }
        }

        public CellAddress Cell {
            get { return cell; }
            set {
                cell = value;
                NotifyPropertyChanged("Cell");
            }
        }

        public override double RowOffset {
            get { return _offset.Y; }
            set {
                _offset.Y = value;
                NotifyPropertyChanged("RowOffset");
            }
        }

        public override double ColumnOffset {
            get { return _offset.X; }
            set {
                _offset.X = value;
                NotifyPropertyChanged("ColumnOffset");
            }
        }

        internal override void ReadXmlCore(ReadContext context) {
            using (ReadContext c = context.Read(SpreadsheetConstants.SpreadsheetDrawingNamespace + "oneCellAnchor")) {
                c.PassAttributes();
                var from = c.ReadElementAs<Marker>("from");
                // The marker's column and row offsets become the point's X and Y, which is how
                // ColumnOffset and RowOffset read them back.
                _offset = new System.Windows.Point(from.ColumnOffset, from.RowOffset);
                this.Cell = new CellAddress(from.Row, from.Column);
                ext = new PositiveSize2D();
                ((IOfficeXmlSerializableAs)ext).ReadXmlAs("ext", c);

                Content = ReadContent(c);
                ClientData = c.ReadOptionalElement<AnchorClientData>("clientData");
            }
        }

        internal override void WriteXmlCore(WriteContext context) {
            using (WriteContext c = context.Write(SpreadsheetConstants.SpreadsheetDrawingNamespace + "oneCellAnchor")) {
                // The from marker is rebuilt from Cell and the current offsets, so the saved
                // values reflect any drags made since reading.
                var f = new Marker{ Row = this.Cell.Row, Column = this.Cell.Column};
                f.ColumnOffset = this.ColumnOffset;
                f.RowOffset = this.RowOffset;
                c.WriteElementAs(f, "from");
                c.WriteElementAs(ext, "ext");
                c.WriteElement((IOfficeXmlSerializable)Content);
                c.WriteOptionalElement(ClientData);
            }
        }

        public PositiveSize2D Size {
            get {
                if(ext == null)
                    ext = new PositiveSize2D();
                return ext;
            }
            set {
                ext = value;
            }
        }



        public override double ActualWidth {
            get {
                return Width;
            }
            set {
                Width = value;
            }
        }

        public override double ActualHeight {
            get {
                return Height;
            }
            set {
                Height = value;
            }
        }

        internal override void DragSideImp(double amount, System.Windows.Controls.Dock sideType) {
            switch(sideType) {
            case System.Windows.Controls.Dock.Left:
                ColumnOffset += amount;
                // Moving the left edge shifts the offset right and shrinks the width by the same
                // amount, which keeps the right edge in place. For example, amount 10 on width 100
                // gives offset +10 and width 90. The offset may then fall outside the cell, so the
                // anchor is rebased.
                Width -= amount;

                adjustAnchors();
               break;
            case System.Windows.Controls.Dock.Top:
                RowOffset += amount;
                Height -= amount;

                adjustAnchors();

                break;
            // Right and bottom edges change only the size; the anchor cell and offset stay put, so
            // no rebasing is needed.
            case System.Windows.Controls.Dock.Right:
                Width += amount;
               break;
            case System.Windows.Controls.Dock.Bottom:
                Height += amount;
                break;
            default:
                throw new System.NotSupportedException();
            }
        }

        internal override void DragImp(double x, double y) {
            ColumnOffset += x;
            RowOffset += y;
            adjustAnchors();
        }

        /// <summary>
        /// Keeps the offset inside the anchor cell. A negative offset borrows the height or width
        /// of the previous row or column and moves the anchor back; an offset larger than the
        /// current row or column moves it forward. For example, Cell.Row 3 with RowOffset -5 and
        /// row 2 at height 20 becomes row 2 with offset 15. Row and column 0, and the constants in
        /// the last two loops, stop the walk.
        /// </summary>
        private void adjustAnchors() {
            while(Cell.Row > 0 && RowOffset < 0) {
                RowOffset += Worksheet.Rows[Cell.Row - 1].ActualHeight;
                Cell = new CellAddress(Cell.Row - 1,Cell.Column);
            }

            while(Cell.Column > 0 && ColumnOffset < 0) {
                if(Worksheet != null)
                    ColumnOffset += Worksheet.Columns[Cell.Column - 1].ActualWidth;
                Cell = new CellAddress(Cell.Row, Cell.Column - 1);
            }

            while(Cell.Row < 1048574 && (RowOffset > Worksheet.Rows[Cell.Row].ActualHeight)) {
                RowOffset -= Worksheet.Rows[Cell.Row].ActualHeight;
                Cell = new CellAddress(Cell.Row + 1, Cell.Column);
            }
            while(Cell.Column < 16382 && (ColumnOffset > Worksheet.Columns[Cell.Column].ActualWidth)) {
                ColumnOffset -= Worksheet.Columns[Cell.Column].ActualWidth;
                Cell = new CellAddress(Cell.Row, Cell.Column + 1);
            }
        }
    }
}
