/*
 * Holds nine optional border sides plus an Outline flag, and converts them to and from two XML
 * layouts. The first is a "border" element with one child per side; the second is a 2003-style
 * "Borders" element whose "Border" children each name their side in a Position attribute. Setters
 * are internal, so callers fill a Borders through the constructors or the readers. GetBorder maps
 * a BorderType to one side. Equals and GetHashCode cover the same nine sides and Outline, so equal
 * instances hash alike.
 */
using System;
using Office.Core.Serialization;
using Office.Spreadsheet.Office2003;
using System.Windows.Media;

namespace Office.Spreadsheet
{
    public class Borders : IOfficeXmlSerializable, IOffice2003XmlSerializable
    {
        /// <summary>
        /// Element name for the IOfficeXmlSerializable read and write; the 2003 reader uses
        /// "Borders" instead.
        /// </summary>
        const string xmlName = "border";

        /// <summary>
        /// Leaves every side null and sets only Outline, to the same true default that ReadXml uses
        /// when the attribute is missing.
        /// </summary>
        public Borders()
        {
            Outline = true;
        }

        /// <summary>
        /// Builds the four edges from styles through Border.Create; the diagonal, vertical and
        /// horizontal sides stay null.
        /// </summary>
        public Borders(BorderStyle left, BorderStyle top, BorderStyle right, BorderStyle bottom)
        {
            Left = Border.Create(left);
            Top = Border.Create(top);
            Right = Border.Create(right);
            Bottom = Border.Create(bottom);
            Outline = true;
        }

        public Borders(Border left, Border top, Border right, Border bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            Outline = true;
        }

        /// <summary>
        /// Gives all four edges the same border value; the other five sides stay null.
        /// </summary>
        public Borders(Border border)
            : this(border, border, border, border)
        {
        }

        public Borders(BorderStyle s)
            : this(s, s, s, s)
        {
        }

        /// <summary>
        /// Setters are internal, so outside the assembly a Borders changes only through the
        /// constructors or the XML readers.
        /// </summary>
        public Border Left { get; internal set; }

        private Border _right;
        public Border Right
        {
            get
            {
                return _right;
            }
            internal set
            {
                _right = value;
            }
        }

        public Border Top { get; internal set; }

        public Border Bottom { get; internal set; }

        public Border Diagonal { get; internal set; }

        public Border Vertical { get; internal set; }

        public Border Horizontal { get; internal set; }

        public Border DiagonalUp { get; internal set; }

        public Border DiagonalDown { get; internal set; }

        /// <summary>
        /// Read from the "outline" attribute with a default of true; the 2003 reader leaves it
        /// untouched.
        /// </summary>
        public bool Outline { get; internal set; }

        /// <summary>
        /// Shallow copy: each side is assigned as it is and no Border is rebuilt. Outline is copied
        /// last, over the constructor's default, so the clone compares equal to the source under
        /// Equals.
        /// </summary>
        internal Borders Clone()
        {
            Borders b = new Borders();
            b.Bottom = this.Bottom;
            b.Left = this.Left;
            b.Top = this.Top;
            b.Right = this.Right;
            b.Diagonal = this.Diagonal;
            b.Vertical = this.Vertical;
            b.Horizontal = this.Horizontal;
            b.DiagonalUp = this.DiagonalUp;
            b.DiagonalDown = this.DiagonalDown;
            b.Outline = this.Outline;
            return b;
        }

        #region Object Members

        /// <summary>
        /// Sums the hashes of the non-null sides and Outline, and null sides add nothing. In an
        /// unchecked context the sum wraps on overflow. Addition ignores which side a border sits
        /// on, so swapping Left and Right keeps the hash while Equals returns false. Example: new
        /// Borders(border) gives 4 × h + 1, where h is that border's hash and true hashes to 1.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (Left != null)
            {
                hashCode += Left.GetHashCode();
            }
            if (Right != null)
            {
                hashCode += Right.GetHashCode();
            }
            if (Top != null)
            {
                hashCode += Top.GetHashCode();
            }
            if (Bottom != null)
            {
                hashCode += Bottom.GetHashCode();
            }
            if (Diagonal != null)
            {
                hashCode += Diagonal.GetHashCode();
            }
            if (Vertical != null)
            {
                hashCode += Vertical.GetHashCode();
            }
            if (Horizontal != null)
            {
                hashCode += Horizontal.GetHashCode();
            }
            if (DiagonalUp != null)
            {
                hashCode += DiagonalUp.GetHashCode();
            }
            if (DiagonalDown != null)
            {
                hashCode += DiagonalDown.GetHashCode();
            }
            hashCode += Outline.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Any argument that is not a Borders, including null, gives false; a Borders goes on to
        /// the member-by-member comparison below.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Borders && Equals((Borders)obj);
        }

        /// <summary>
        /// object.Equals treats two null sides as equal and a null side against a non-null one as
        /// different, so all nine sides and Outline must match.
        /// </summary>
        private bool Equals(Borders b)
        {
            return
                object.Equals(Left, b.Left) &&
                object.Equals(Right, b.Right) &&
                object.Equals(Top, b.Top) &&
                object.Equals(Bottom, b.Bottom) &&
                object.Equals(Diagonal, b.Diagonal) &&
                object.Equals(DiagonalDown, b.DiagonalDown) &&
                object.Equals(DiagonalUp, b.DiagonalUp) &&
                object.Equals(Vertical, b.Vertical) &&
                object.Equals(Horizontal, b.Horizontal) &&
                this.Outline == b.Outline;
        }

        #endregion

        /// <summary>
        /// Reads the "border" element, and outline defaults to true when it is absent. Children may
        /// come in any order, and a repeated name overwrites the earlier side. Sides that do not
        /// appear keep their current values.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext main = context.Read(xmlName))
            {
                Outline = main.GetOptionalBoolean("outline", true);
                // Each branch must consume its element so that ReaderLocalName moves on. An
                // unknown child name throws, so the loop cannot stall on it.
                while (main.ReaderLocalName != null)
                {
                    switch (main.ReaderLocalName)
                    {
                        case "left":
                            Left = main.ReadElementAs<Border>("left");
                            break;
                        case "right":
                            Right = main.ReadElementAs<Border>("right");
                            break;
                        case "top":
                            Top = main.ReadElementAs<Border>("top");
                            break;
                        case "bottom":
                            Bottom = main.ReadElementAs<Border>("bottom");
                            break;
                        case "diagonal":
                            Diagonal = main.ReadElementAs<Border>("diagonal");
                            break;
                        case "vertical":
                            Vertical = main.ReadOptionalElementAs<Border>("vertical");
                            break;
                        case "horizontal":
                            Horizontal = main.ReadOptionalElementAs<Border>("horizontal");
                            break;
                        case "diagonalUp":
                            DiagonalUp = main.ReadOptionalElementAs<Border>("diagonalUp");
                            break;
                        case "diagonalDown":
                            DiagonalDown = main.ReadOptionalElementAs<Border>("diagonalDown");
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                }
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext main = context.Write(xmlName))
            {
                // Passes true as the default, matching what ReadXml assumes for a missing
                // attribute, so Outline survives a write and read back.
                main.SetOptionalBoolean("outline", Outline, true);
                // Sides are written in a fixed order, while ReadXml accepts them in any order.
                main.WriteOptionalElementAs(Left, "left");
                main.WriteOptionalElementAs(Right, "right");
                main.WriteOptionalElementAs(Top, "top");
                main.WriteOptionalElementAs(Bottom, "bottom");
                main.WriteOptionalElementAs(Diagonal, "diagonal");
                main.WriteOptionalElementAs(Vertical, "vertical");
                main.WriteOptionalElementAs(Horizontal, "horizontal");
                main.WriteOptionalElementAs(DiagonalUp, "diagonalUp");
                main.WriteOptionalElementAs(DiagonalDown, "diagonalDown");
            }
        }

        /// <summary>
        /// Maps only the four edges and the two diagonals, so Diagonal, Vertical and Horizontal
        /// cannot be reached here. Composite types such as OutsideEdge or All, and any other value,
        /// throw NotSupportedException.
        /// </summary>
        internal Border GetBorder(BorderType borderType)
        {
            switch (borderType)
            {
                case BorderType.LeftEdge:
                    return Left;
                case BorderType.TopEdge:
                    return Top;
                case BorderType.RightEdge:
                    return Right;
                case BorderType.BottomEdge:
                    return Bottom;
                case BorderType.DiagonalDown:
                    return DiagonalDown;
                case BorderType.DiagonalUp:
                    return DiagonalUp;
                case BorderType.OutsideEdge:
                case BorderType.InsideVertical:
                case BorderType.InsideHorizontal:
                case BorderType.All:
                default:
                    throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Reads the 2003 layout and takes Border children only while they come one after another;
        /// the loop stops at the first child with another name. Each Border child gets a fresh
        /// Border object. Outline and any side that is not mentioned keep their prior values.
        /// </summary>
        void IOffice2003XmlSerializable.ReadXmlSpreadsheet(ReadContext context)
        {
            using (ReadContext main = context.Read("Borders"))
            {
                while (main.ReaderLocalName == "Border")
                {
                    using (ReadContext border = main.Read("Border"))
                    {
                        // Position is required, while Color and LineStyle are optional. All three
                        // attribute names are qualified with the element's namespace.
                        BorderPosition position = border.GetEnum<BorderPosition>(border.Namespace + "Position");
                        Border b = new Border();
                        string colorString = border.GetOptionalString(border.Namespace + "Color");
                        if (colorString != null)
                        {
                            // ColorConverter parses the string into a WPF Color. On text it cannot
                            // parse it throws, so Color is not simply left unset.
                            b.Color = new RgbColor((Color)ColorConverter.ConvertFromString(colorString));
                        }
                        LineStyle lineStyle = border.GetOptionalEnum<LineStyle>(border.Namespace + "LineStyle", LineStyle.None);
                        // The cast goes by underlying numeric value, so LineStyle and BorderStyle
                        // members must share numbers. A missing LineStyle becomes whichever
                        // BorderStyle has the numeric value of LineStyle.None.
                        b.Style = (BorderStyle)lineStyle;

                        // A position with no case here is read and then dropped, and a repeated
                        // position overwrites the earlier one.
                        switch (position)
                        {
                            case BorderPosition.Left:
                                Left = b;
                                break;
                            case BorderPosition.Right:
                                Right = b;
                                break;
                            case BorderPosition.Top:
                                Top = b;
                                break;
                            case BorderPosition.Bottom:
                                Bottom = b;
                                break;
                            // DiagonalLeft maps to DiagonalDown and DiagonalRight maps to
                            // DiagonalUp; this reader never sets the Diagonal side.
                            case BorderPosition.DiagonalLeft:
                                DiagonalDown = b;
                                break;
                            case BorderPosition.DiagonalRight:
                                DiagonalUp = b;
                                break;
                        }
                    }
                }
            }
        }
    }
}
