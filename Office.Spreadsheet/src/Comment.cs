/*
 * Represents a cell note whose geometry and visibility live in the style of a legacy VML shape,
 * not in fields of its own. Each geometry property reads and writes that style through
 * EnsureStyle. EnsureStyle lazily creates the shape and adds it to the owning worksheet's legacy
 * drawing, so the owning cell must be set before a comment without a shape is used. AdjustShape
 * fills in the note-specific children of the shape and writes the current geometry back in point
 * units. Every setter raises PropertyChanged with the property's name, and the file also holds an
 * undo unit whose Do adds a child group to its parent.
 */
using System;
using System.Globalization;
using Office.Core;
using System.ComponentModel;
using Office.Core.Serialization;
using Office.Vml;

namespace Office.Spreadsheet {
    public class Comment : INotifyPropertyChanged {
        private Cell _cell;
        private string _author = "";
        /// <summary>
        /// The VML shape holding position, size and visibility; it stays null until EnsureShape
        /// creates one or the internal constructor supplies one.
        /// </summary>
        private Shape shape;
        private RichTextParagraph _text;

        public Comment() {}
        public Comment(RichTextParagraph text) {
            Text = text;
        }

        /// <summary>
        /// Attaches an existing shape, so geometry is read from that shape's style instead of a new
        /// shape being created on first access.
        /// </summary>
        internal Comment(Cell owner, Shape shape, String author, RichTextParagraph text)
            : this() {
            _author = author;
            Text = text;
            _cell = owner;
            this.shape = shape;
        }

        public bool IsVisible {
            // Only the exact value "visible" counts as shown; any other value reads as false.
            get { return EnsureStyle().GetValue("visibility") == "visible"; }
            set {
                EnsureStyle().SetValue("visibility", value ? "visible" : "hidden");
                NotifyPropertyChanged("IsVisible");
            }
        }

        public double Width {
            // When the style has no width entry, 86.25 points is returned without being written to
            // the style.
            get { return PointsToDouble(EnsureStyle().GetValue("width"), 86.25); }
            set {
                // Negative sizes are clamped, so -5 is stored as "0pt"; the margin setters have no
                // such clamp.
                value = Math.Max(value, 0);
                EnsureStyle().SetValue("width", DoubleToPoints(value));
                NotifyPropertyChanged("Width");
            }
        }

        public double Height {
            get { return PointsToDouble(EnsureStyle().GetValue("height"), 60.75); }
            set {
                value = Math.Max(value, 0);
                EnsureStyle().SetValue("height", DoubleToPoints(value));
                NotifyPropertyChanged("Height");
            }
        }

        public double LeftMargin {
            get { return PointsToDouble(EnsureStyle().GetValue("margin-left"), 60.75); }
            set {
                EnsureStyle().SetValue("margin-left", DoubleToPoints(value));
                NotifyPropertyChanged("LeftMargin");
            }
        }

        public double TopMargin {
            get { return PointsToDouble(EnsureStyle().GetValue("margin-top"), 60.75); }
            set {
                EnsureStyle().SetValue("margin-top", DoubleToPoints(value));
                NotifyPropertyChanged("TopMargin");
            }
        }

        /// <summary>
        /// Invariant culture keeps the decimal point, so 86.25 becomes "86.25pt" even where the
        /// current culture uses a comma.
        /// </summary>
        private static String DoubleToPoints(double value) {
            return String.Format(CultureInfo.InvariantCulture, "{0}pt", value);
        }

        /// <summary>
        /// Strips the unit and parses with invariant culture, so "60.75pt" gives 60.75; a missing
        /// value gives the supplied default.
        /// </summary>
        private static double PointsToDouble(string s, double defaultValue) {
            if (s == null) {
                return defaultValue;
            }
            s = s.Replace("pt", "");
            return double.Parse(s, CultureInfo.InvariantCulture);
        }

        public Cell Cell {
            get { return _cell; }
        }

        internal bool IsMeaningful {
            get { return Author != null || Text != null; }
        }

        public string Author {
            get { return _author; }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                _author = value;
                NotifyPropertyChanged("Author");
            }
        }

        public RichTextParagraph Text {
            get { return _text; }
            set {
                _text = value;
                NotifyPropertyChanged("Text");
            }
        }

        private void NotifyPropertyChanged(String propertyName) {
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The note's plain text, or an empty string when no rich text is set.
        /// </summary>
        internal string InternalText {
            get { return Text == null ? "" : Text.Text; }
        }

        /// <summary>
        /// Needs the owning cell, because the note's row and column are copied from it and any new
        /// shape is added to its worksheet.
        /// </summary>
        internal void AdjustShape(ShapeType type) {
            EnsureShape();

            var clientData = shape.GetElement<Office.Vml.Spreadsheet.ClientData>();
            if (clientData == null) {
                clientData = new Office.Vml.Spreadsheet.ClientData();
                shape.Elements.Add(clientData);
            }

            clientData.ObjectType = ObjectType.Note;
            clientData.Row = _cell.Row.Index;
            clientData.Column = _cell.Column.Index;

            var fill = shape.GetElement<Office.Vml.Fill>();
            if (fill == null) {
                fill = new Office.Vml.Fill();
                shape.Elements.Add(fill);
            }
            fill.Color2 = "#ffffe1";

            var shadow = shape.GetElement<Shadow>();
            if (shadow == null) {
                shadow = new Shadow();
                shape.Elements.Add(shadow);
            }
            shadow.IsEnabled = true;
            shadow.Color = "black";
            shadow.Obscured = true;

            shape.FillColor = "#ffffe1";
            if (shape.Style == null) {
                // A fresh style starts from a default absolute position and size, and the lines
                // below then overwrite its four geometry entries.
                shape.Style = Style.Parse(@"position:absolute;&#xD;&#xA;  margin-left:189pt;margin-top:127.5pt;width:86.25pt;height:60.75pt");
            }

            // Reading each property and writing it back normalises the value to the invariant "pt"
            // format and fills in defaults where the style lacks an entry.
            shape.Style.SetValue("margin-left", DoubleToPoints(LeftMargin));
            shape.Style.SetValue("margin-top", DoubleToPoints(TopMargin));
            shape.Style.SetValue("width", DoubleToPoints(Width));
            shape.Style.SetValue("height", DoubleToPoints(Height));
            shape.Type = type;
        }

        private Style EnsureStyle() {
            EnsureShape();
            if (shape.Style == null) {
                shape.Style = new Style();
            }
            return shape.Style;
        }

        private Shape EnsureShape() {
            if (shape == null) {
                shape = new Shape();
                _cell.Worksheet.LegacyVmlDrawing.Items.Add(shape);
            }
            return shape;
        }

        internal void SetCell(Cell cell) {
            _cell = cell;
        }
    }

    internal class GroupRemovedUndoUnit : Office.Spreadsheet.GroupUndoUnit {
        public GroupRemovedUndoUnit(Office.Spreadsheet.Internals.Group parent, Office.Spreadsheet.Internals.ChildGroup child)
            : base(parent, child) {
        }
        /// <summary>
        /// Adds the stored child back under its parent.
        /// </summary>
        public override void Do() {
            Parent.AddChild(Child);
        }
    }
}
