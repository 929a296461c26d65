/*
 * Holds a worksheet's pane split or freeze settings and maps them to and from a pane XML element
 * through IOfficeXmlSerializable. The state decides what the split values mean. In the Frozen and
 * FrozenSplit states, xSplit and ySplit are column and row counts. In the Split state they are
 * offsets in twentieths of a point, kept here as a pixel width and height. ReadXml must set the
 * state before it reads the split values, and WriteXml skips the element entirely when IsDefault
 * finds nothing beyond the defaults. Only State raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using Office.Core.Serialization;
using Office.Drawing.Internals;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Represents pane for the worksheet
    /// </summary>
    public class Pane : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets a value that represents the width of the left pane.
        /// </summary>
        public double? Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Gets or sets a value that represents the height of the top pane.
        /// </summary>
        public double? Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Gets or sets the number of rows that are shown in the top panes.
        /// </summary>
        public int? RowCount
        {
            get { return _rowCount; }
            set { _rowCount = value; }
        }

        /// <summary>
        /// Gets or sets the number of columns that are shown in the left panes.
        /// </summary>
        public int? ColumnCount
        {
            get { return _columnCount; }
            set { _columnCount = value; }
        }

        /// <summary>
        /// Cell reference text taken as-is from the topLeftCell attribute; it is stored and written
        /// back without being parsed.
        /// </summary>
        internal string TopLeftCell
        {
            get { return _topLeftCell; }
            set { _topLeftCell = value; }
        }

        /// <summary>
        /// Gets or sets a value that represents the pane that has focus for the worksheet.
        /// </summary>
        public PaneType ActivePane
        {
            get { return _activePane; }
            set { _activePane = value; }
        }

        /// <summary>
        /// Gets or sets the state of the pane (split, frozen, etc...)
        /// </summary>
        public PaneState State
        {
            get { return _state; }
            set
            {
                _state = value;
                // Raised on every set, even when the value does not change; no other property of
                // this class raises a notification.
                notifyPropertyChanged("State");
            }
        }

        #region[PropertyChange]
        public event PropertyChangedEventHandler PropertyChanged;
        private void notifyPropertyChanged(string propertyName)
        {
            // Handlers are optional, so the event is raised only when at least one is attached.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        private double? _width;
        private double? _height;
        private int? _rowCount;
        private int? _columnCount;
        private PaneState _state;
        private string _topLeftCell;
        /// <summary>
        /// TopLeft matches the default used when reading and writing activePane and the value
        /// IsDefault checks for.
        /// </summary>
        private PaneType _activePane = PaneType.TopLeft;

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext ctx = context.Read("pane"))
            {
                // State is read first, defaulting to Split when absent, because it decides how
                // xSplit and ySplit below are interpreted.
                _state = ctx.GetOptionalEnum("state", PaneState.Split);
                var xSplit = ctx.GetOptionalDouble("xSplit");
                if (xSplit.HasValue)
                {
                    switch (_state)
                    {
                        case PaneState.Frozen:
                        case PaneState.FrozenSplit:
                            // In frozen states the split is a column count; rounding turns a value
                            // such as 2.9 into 3 rather than truncating it to 2.
                            _columnCount = (Int32)Math.Round(xSplit.Value);
                            break;
                        case PaneState.Split:
                            // The split offset is in twentieths of a point: for example, 1200
                            // becomes 60 points, which is then converted to pixels.
                            _width = PointsToPixelConverter.ToPixel(xSplit.Value / 20);
                            break;
                        default:
                            // Any state outside the three handled cases stops reading with
                            // NotSupportedException.
                            throw new NotSupportedException();
                    }
                }
                var ySplit = ctx.GetOptionalDouble("ySplit");
                if (ySplit.HasValue)
                {
                    switch (_state)
                    {
                        case PaneState.Frozen:
                        case PaneState.FrozenSplit:
                            // Same mapping as xSplit, applied to the row count and the pane
                            // height.
                            _rowCount = (Int32)Math.Round(ySplit.Value);
                            break;
                        case PaneState.Split:
                            _height = PointsToPixelConverter.ToPixel(ySplit.Value / 20);
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                }
                _topLeftCell = ctx.GetOptionalString("topLeftCell");
                // An absent activePane falls back to TopLeft, the same default the field starts
                // with.
                _activePane = ctx.GetOptionalEnum("activePane", PaneType.TopLeft);
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            // When only defaults are present, no pane element is written at all.
            if (IsDefault())
            {
                return;
            }
            using (WriteContext ctx = context.Write("pane"))
            {
                switch (State)
                {
                    case PaneState.Frozen:
                    case PaneState.FrozenSplit:
                        // Frozen states hold counts, so the counts are written back unconverted as
                        // the split values.
                        ctx.SetOptionalDouble("xSplit", ColumnCount);
                        ctx.SetOptionalDouble("ySplit", RowCount);
                        break;
                    case PaneState.Split:
                        if (Width != null)
                        {
                            // Reverses the read conversion: the pixel width is scaled by 20 and
                            // converted to points, giving twentieths of a point again.
                            ctx.SetOptionalDouble("xSplit", PointsToPixelConverter.ToPoint(Width.Value * 20));
                        }
                        if (Height != null)
                        {
                            ctx.SetOptionalDouble("ySplit", PointsToPixelConverter.ToPoint(Height.Value * 20));
                        }
                        break;
                    default:
                        // States other than Frozen, FrozenSplit and Split cannot be written.
                        throw new NotImplementedException();
                }
                ctx.SetOptionalString("topLeftCell", _topLeftCell);
                ctx.SetOptionalEnum("activePane", _activePane, PaneType.TopLeft);
                // The defaults passed here match those in ReadXml, so an element that is written
                // reads back to the same values.
                ctx.SetOptionalEnum("state", _state, PaneState.Split);
            }
        }

        /// <summary>
        /// Returns true only in the Split state with no width, height or top-left cell and TopLeft
        /// as the active pane. Frozen and FrozenSplit are never default, because their counts must
        /// be written.
        /// </summary>
        private bool IsDefault()
        {

            switch (State)
            {
                case PaneState.Frozen:
                case PaneState.FrozenSplit:
                    return false;
                case PaneState.Split:
                    if (Width != null || Height != null)
                    {
                        return false;
                    }
                    break;
            }
            if (_topLeftCell != null)
            {
                return false;
            }
            if (_activePane != PaneType.TopLeft)
            {
                return false;
            }
            // States the switch does not handle fall through to here and count as non-default.
            if (_state != PaneState.Split)
            {
                return false;
            }
            return true;
        }
    }
}
