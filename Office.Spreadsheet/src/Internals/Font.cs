/*
 * Holds the font settings of spreadsheet text and moves them to and from two XML shapes: a font
 * element with one child element per setting, and an older Font element that carries its settings
 * as attributes. Reading the newer shape can replace the family with the major or minor Latin font
 * of the theme held by the workbook in the read context. PreWriteXml, called before writing, goes
 * the other way and maps the current family back to a theme scheme index. Equality and hashing
 * compare only some of the settings. Six setters raise PropertyChanged: Size, Foreground,
 * FontWeight, FontStyle, Underline and FontFamily.
 */
namespace Office.Spreadsheet.Internals
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;

    using Office.Core.Serialization;
    using Office.Spreadsheet.Office2003;
    using FontSchemeType = Office.Drawing.FontCollectionIndex;

    public class Font : IOfficeXmlSerializable, INotifyPropertyChanged, IOffice2003XmlSerializable
    {
        /// <summary>
        /// 11 is the same size that reading assumes when sz is absent and that writing treats as
        /// the default.
        /// </summary>
        private double _size = 11.0;
        private FontWeight fontWeight;
        private FontStyle fontStyle;
        private UnderlineType underline;
        private SpreadsheetColor _color = Colors.Black;
        private FontFamily _fontFamily;

        /// <summary>
        /// Sums the hashes of exactly the members Equals compares, so equal fonts hash alike. The
        /// sum wraps on overflow under C#'s default unchecked arithmetic.
        /// </summary>
        public override int GetHashCode()
        {
            int result = _size.GetHashCode();
            if (_color != null)
            {
                result += _color.GetHashCode();
            }
            if (FontFamily != null)
            {
                result += FontFamily.GetHashCode();
            }
            result += FontStyle.GetHashCode();
            result += FontWeight.GetHashCode();
            result += Underline.GetHashCode();
            if (Name != null)
            {
                result += Name.GetHashCode();
            }
            result += Scheme.GetHashCode();
            return result;
        }

        /// <summary>
        /// A null or non-Font argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is Font && Equals((Font)obj));
        }

        /// <summary>
        /// f must be non-null, since its fields are read directly. Strike, Outline, Shadow,
        /// Condense, Extend, VerticalAlignment, Family and Charset are not compared, so fonts that
        /// differ only in these are equal.
        /// </summary>
        public bool Equals(Font f)
        {
            if (f._size != _size)
            {
                return false;
            }

            if (!object.Equals(f.FontFamily, FontFamily))
            {
                return false;
            }

            if (!object.Equals(f.Foreground, Foreground))
            {
                return false;
            }

            if (f.Underline != Underline)
            {
                return false;
            }

            if (f.FontStyle != FontStyle)
            {
                return false;
            }

            if (f.FontWeight != FontWeight)
            {
                return false;
            }

            if (f.Name != Name)
            {
                return false;
            }

            if (f.Scheme != Scheme)
            {
                return false;
            }

            return true;
        }

        public double Size
        {
            get
            {
                return this._size;
            }
            set
            {
                this._size = value;
                this.NotifyPropertyChanged("Size");
            }
        }

        public string Name { get; set; }

        internal SpreadsheetColor Foreground
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                this.NotifyPropertyChanged("Foreground");
            }
        }

        public FontWeight FontWeight
        {
            get
            {
                return fontWeight;
            }
            set
            {
                fontWeight = value; this.NotifyPropertyChanged("FontWeight");
            }
        }

        public FontStyle FontStyle
        {
            get
            {
                return fontStyle;
            }
            set
            {
                fontStyle = value; this.NotifyPropertyChanged("FontStyle");
            }
        }

        public UnderlineType Underline
        {
            get
            {
                return underline;
            }
            set
            {
                underline = value; this.NotifyPropertyChanged("Underline");
            }
        }

        public int? Family { get; set; }

        public int? Charset { get; set; }

        internal FontSchemeType Scheme { get; set; }

        public FontFamily FontFamily
        {
            get
            {
                return _fontFamily;
            }
            set
            {
                _fontFamily = value; NotifyPropertyChanged("FontFamily");
            }
        }

        public bool Strike { get; set; }

        public bool Outline { get; set; }

        public bool Shadow { get; set; }

        public bool Condense { get; set; }

        public bool Extend { get; set; }

        public VerticalRunAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// MemberwiseClone copies fields shallowly. The clone shares the same FontFamily and color
        /// objects, and it also copies the PropertyChanged delegate, so the clone keeps the
        /// original's subscribers.
        /// </summary>
        internal Font Clone()
        {
            return this.MemberwiseClone() as Font;
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var cFonts = context.Read("font"))
            {
                cFonts.PassAttributes();

                // Scheme is reset first so that a name element builds a FontFamily from the name.
                // If a scheme element comes later, it overwrites that family with the theme font.
                // If the scheme element comes first with Major or Minor, a later name keeps the
                // theme family and only sets Name.
                Scheme = FontSchemeType.None;
                while (cFonts.ReaderLocalName != null)
                {
                    // Children are dispatched by local name in whatever order they appear. An
                    // element not listed here makes the whole read throw NotImplementedException.
                    switch (cFonts.ReaderLocalName)
                    {
                        case "name":
                            Name = cFonts.ReadOptionalElementStringAttribute("name", "val");
                            if (Name != null)
                            {
                                if (Scheme == FontSchemeType.None)
                                {
                                    FontFamily = new FontFamily(Name);
                                }
                            }
                            break;

                        case "charset": Charset = cFonts.ReadOptionalElementIntegerAttribute("charset", "val", 0); break;
                        case "family": Family = cFonts.ReadOptionalElementIntegerAttribute("family", "val", 0); break;
                        // Reading always sets the weight, either Bold or Normal, so a false b
                        // overrides any earlier weight.
                        case "b":
                            if (cFonts.ReadOptionalElementBooleanAttribute("b", false))
                            {
                                FontWeight = FontWeights.Bold;
                            }
                            else
                            {
                                FontWeight = FontWeights.Normal;
                            }
                            break;

                        case "i":
                            if (cFonts.ReadOptionalElementBooleanAttribute("i", false))
                            {
                                FontStyle = FontStyles.Italic;
                            }
                            else
                            {
                                FontStyle = FontStyles.Normal;
                            }
                            break;

                        case "strike": Strike = cFonts.ReadOptionalElementBooleanAttribute("strike", false); break;
                        case "outline": Outline = cFonts.ReadOptionalElementBooleanAttribute("outline", false); break;
                        case "shadow": Shadow = cFonts.ReadOptionalElementBooleanAttribute("shadow", false); break;
                        case "extend": Extend = cFonts.ReadOptionalElementBooleanAttribute("extend", false); break;
                        case "color": Foreground = SpreadsheetColor.ReadColor("color", cFonts); break;
                        case "sz": Size = cFonts.ReadOptionalElementDoubleAttribute("sz", "val", 11.0); break;
                        case "u": Underline = cFonts.ReadOptionalElementEnumAttribute<UnderlineType>("u", "val", UnderlineType.None, UnderlineType.Single); break;
                        case "vertAlign": VerticalAlignment = cFonts.ReadElementEnumAttribute<VerticalRunAlignment>("vertAlign"); break;
                        
                        case "scheme":
                            // The workbook in the read context is used for its theme and font
                            // scheme without null checks, so reading a Major or Minor scheme needs
                            // both to be present. Any other scheme value leaves FontFamily as it
                            // was.
                            Scheme = cFonts.ReadOptionalElementEnumAttribute<FontSchemeType>("scheme", "val", FontSchemeType.None, FontSchemeType.None);
                            var data = context.GetData<Workbook>();
                            switch (Scheme)
                            {
                                case FontSchemeType.Major:
                                    FontFamily = data.Theme.FontScheme.MajorFont.Latin;
                                    break;
                                case FontSchemeType.Minor:
                                    FontFamily = data.Theme.FontScheme.MinorFont.Latin;
                                    break;
                            }
                            break;

                        case "condense": Condense = cFonts.ReadOptionalElementBooleanAttribute("condense", false, true); break;

                        default:
                            throw new NotImplementedException();
                    }
                }
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var cFonts = context.Write("font"))
            {
                // The family wins over the stored name, which is only the name read and goes stale
                // when code sets another family. A name set without a family is written as it is.
                if (FontFamily != null)
                {
                    cFonts.WriteOptionalElementStringAttribute("name", FontFamily.Source);
                }
                else if (Name != null)
                {
                    cFonts.WriteOptionalElementStringAttribute("name", Name);
                }

                cFonts.WriteOptionalElementIntegerAttribute("charset", Charset);
                cFonts.WriteOptionalElementIntegerAttribute("family", Family);

                // Any weight other than Normal, such as SemiBold, is written as b. Reading it back
                // gives Bold, so such weights do not survive a round trip.
                if (this.FontWeight != FontWeights.Normal)
                {
                    cFonts.WriteOptionalElementBooleanAttribute("b", true);
                }

                // Likewise, Oblique or any other non-normal style is written as i and comes back
                // as Italic.
                if (this.FontStyle != FontStyles.Normal)
                {
                    cFonts.WriteOptionalElementBooleanAttribute("i", true);
                }

                cFonts.WriteOptionalElementBooleanAttribute("strike", Strike, false);
                cFonts.WriteOptionalElementBooleanAttribute("outline", Outline, false);
                cFonts.WriteOptionalElementBooleanAttribute("shadow", Shadow, false);
                cFonts.WriteOptionalElementBooleanAttribute("condense", Condense, false);
                cFonts.WriteOptionalElementBooleanAttribute("extend", Extend, false);

                if (Foreground != null)
                {
                    var f = Foreground;
                    f.WriteXmlAs("color", cFonts);
                }

                // The 11.0 default here matches the default used when reading sz.
                cFonts.WriteOptionalElementDoubleAttribute("sz", "val", Size, 11.0);
                cFonts.WriteOptionalElementEnumAttribute<UnderlineType>("u", "val", Underline, UnderlineType.None, UnderlineType.Single);
                cFonts.WriteOptionalElementEnumAttribute<VerticalRunAlignment>("vertAlign", VerticalAlignment, VerticalRunAlignment.Baseline, VerticalRunAlignment.Baseline);
                // Scheme is written as it stands, which is why PreWriteXml must run first if the
                // family changed after reading.
                cFonts.WriteOptionalElementEnumAttribute<FontSchemeType>("scheme", Scheme, FontSchemeType.None, FontSchemeType.None);
            }
        }

        /// <summary>
        /// Sets Scheme to the theme font scheme's index for the current family, so a family that
        /// belongs to the theme is written with its scheme. If the workbook, theme, font scheme or
        /// family is null, this does nothing and Scheme keeps its value.
        /// </summary>
        internal void PreWriteXml(WriteContext context)
        {
            var data = context.GetData<Workbook>();
            if (data != null)
            {
                if (data.Theme != null)
                {
                    if (data.Theme.FontScheme != null)
                    {
                        if (FontFamily != null)
                        {
                            Scheme = data.Theme.FontScheme.GetIndex(FontFamily);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Gives internal callers access to the explicitly implemented reader.
        /// </summary>
        internal void ReadXml(ReadContext cFonts)
        {
            ((IOfficeXmlSerializable)this).ReadXml(cFonts);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Name, Strike, Outline, Shadow, Condense, Extend and the other auto-properties bypass
        /// this, so changing them raises no event.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        void IOffice2003XmlSerializable.ReadXmlSpreadsheet(ReadContext context)
        {
            // Every setting is an attribute in the element's own namespace.
            using (var ss = context.Read("Font"))
            {
                // Bold and italic are only ever switched on here. When the attribute is absent or
                // false, the current weight and style are kept.
                if (ss.GetOptionalBoolean(ss.Namespace + "Bold", false))
                {
                    FontWeight = System.Windows.FontWeights.Bold;
                }
                if (ss.GetOptionalBoolean(ss.Namespace + "Italic", false))
                {
                    FontStyle = System.Windows.FontStyles.Italic;
                }
                string color = ss.GetOptionalString(ss.Namespace + "Color");
                if (color != null)
                {
                    // A missing color or Automatic keeps the current color. Any other text is
                    // parsed by the WPF ColorConverter, for example "#FF0000", and stored in the
                    // field directly, so no PropertyChanged is raised.
                    if (color != "Automatic")
                    {
                        this._color = (SpreadsheetColor)(System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color);
                    }
                }
                string fontName = ss.GetOptionalString(ss.Namespace + "FontName");
                if (fontName != null)
                {
                    FontFamily = new FontFamily(fontName);
                }
                // The size is written to the field without notification. An absent size becomes
                // 10, not the 11 used by the newer format.
                double? size = ss.GetOptionalDouble(ss.Namespace + "Size");
                if (size != null)
                {
                    this._size = size.Value;
                }
                else
                {
                    this._size = 10;
                }
                UnderlineType2003? underline = ss.GetOptionalEnum<UnderlineType2003>(ss.Namespace + "Underline");
                if (underline != null)
                {
                    // The older underline enum is converted by its numeric value, so its members
                    // must have the same underlying values as UnderlineType.
                    this.Underline = (UnderlineType)(underline.Value);
                }
                // As with bold, these flags are only set to true and are never cleared by this
                // read.
                if (ss.GetOptionalBoolean(ss.Namespace + "Outline", false))
                {
                    Outline = true;
                }
                if (ss.GetOptionalBoolean(ss.Namespace + "Shadow", false))
                {
                    Shadow = true;
                }
                if (ss.GetOptionalBoolean(ss.Namespace + "StrikeThrough", false))
                {
                    Strike = true;
                }
            }
        }
    }
}
