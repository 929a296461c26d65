/*
 * Defines the base for drawing anchors that place one content object, such as a chart frame,
 * picture or shape, on a worksheet. Subclasses supply the size and offset properties, the XML read
 * and write logic and the actual drag geometry. The explicit interface methods only forward to
 * those abstract cores. Drag and DragSide record an undo unit on the owning workbook first, when
 * undo is enabled, and then call the subclass to make the change. Setting Content raises
 * PropertyChanged, and ClientData is created on first read.
 */
namespace Office.Spreadsheet.Drawing {
    using System;
    using System.ComponentModel;
    using System.Windows.Controls;
    using Office.Core.Serialization;
    using Office.Drawing;
    using Office.Spreadsheet.Internals;

    public abstract class Anchor : IOfficeXmlSerializable, INotifyPropertyChanged {
        private IAnchored _content;
        private AnchorClientData _clientData;
        private readonly Worksheet _worksheet;

#region IOfficeXmlSerializable & INotifyProperyChanged Members

        internal abstract void ReadXmlCore(ReadContext context);

        internal abstract void WriteXmlCore(WriteContext context);

        #endregion

        public abstract double ActualWidth { get; set; }

        public abstract double ActualHeight { get; set; }

        public abstract double RowOffset { get; set; }

        public abstract double ColumnOffset { get; set; }

        internal abstract void DragSideImp(double amount, Dock type);

        internal abstract void DragImp(double x, double y);

        /// <summary>
        /// The worksheet is fixed for the anchor's lifetime; Drag and DragSide go through
        /// Worksheet.Workbook, so a null worksheet makes them throw.
        /// </summary>
        protected Anchor(Worksheet ws) {
            _worksheet = ws;
        }

        /// <summary>
        /// Chooses the type by the reader's current element name. A "pic" element is read as a
        /// Picture and wrapped by XamlElement.FromPicture, while the other four are returned as
        /// read. Any other name throws NotSupportedException, so the reader must already sit on one
        /// of these five elements.
        /// </summary>
        internal static IAnchored ReadContent(ReadContext context) {
            switch (context.ReaderLocalName) {
                case "graphicFrame": {
                        return context.ReadElement<Office.Chart.GraphicFrame>();
                    }
                case "pic": {
                        return XamlElement.FromPicture(context.ReadElement<Picture>());
                    }
                case "sp": {
                        return context.ReadElement<Shape>();
                    }
                case "grpSp": {
                        return context.ReadElement<GroupShape>();
                    }
                case "cxnSp": {
                        return context.ReadElement<Connector>();
                    }
                default:
                    throw new NotSupportedException();
            }
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context) {
            ReadXmlCore(context);
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context) {
            WriteXmlCore(context);
        }

        public IAnchored Content {
            get {
                return _content;
            }
            set {
                _content = value;
                NotifyPropertyChanged("Content");
            }
        }

        /// <summary>
        /// The getter never returns null: if the field is unset or was set to null, a new
        /// AnchorClientData is created and kept.
        /// </summary>
        public AnchorClientData ClientData {
            get {
                if (_clientData == null) {
                    _clientData = new AnchorClientData();
                }
                return _clientData;
            }
            set {
                _clientData = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The undo unit stores the amount and side and is added before DragSideImp changes the
        /// anchor; with undo disabled, only the change happens.
        /// </summary>
        internal void DragSide(double amount, Dock sideType) {
            if (Worksheet.Workbook.UndoEnabled) {
                Worksheet.Workbook.AddUndoUnit(new DraggedAnchorSideUndoUnit(this, amount, sideType));
            }
            DragSideImp(amount, sideType);
        }

        /// <summary>
        /// Uses the same order as DragSide: the undo unit stores the x and y offsets before DragImp
        /// moves the anchor.
        /// </summary>
        internal void Drag(double x, double y) {
            if (Worksheet.Workbook.UndoEnabled) {
                Worksheet.Workbook.AddUndoUnit(new DraggedAnchorUndoUnit(this, x, y));
            }
            DragImp(x, y);
        }

        public Worksheet Worksheet {
            get {
                return _worksheet;
            }
        }
    }

}
