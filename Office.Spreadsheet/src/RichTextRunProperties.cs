/*
 * Models the formatting of one rich-text run and round-trips it through an rPr element whose
 * children each carry one property. ReadXml walks the child elements in whatever order they appear
 * and fills the matching property; WriteXml emits them in one fixed order, leaving out values
 * equal to their defaults. Equals and GetHashCode both cover all fifteen fields, so instances can
 * serve as dictionary keys, and Clone gives a shallow copy.
 */
using System;
using Office.Core.Serialization;
using FontSchemeType = Office.Drawing.FontCollectionIndex;

namespace Office.Spreadsheet {
  internal class RichTextRunProperties : IOfficeXmlSerializable {
    /// <summary>
    /// Nullable so an absent charset element stays distinct from any explicit value, including 0.
    /// </summary>
    private int? charset;
    private bool italic;
    private bool strike;
    private bool outline;
    private bool shadow;
    private bool condense;
    private bool extend;
    private UnderlineType underline;
    private VerticalRunAlignment verticalAlignment;
    /// <summary>
    /// FontSchemeType is an alias for the drawing layer's FontCollectionIndex.
    /// </summary>
    private FontSchemeType fontScheme;
    private string name;
    private SpreadsheetColor foreground;
    private int family;
    private bool _b;

    void IOfficeXmlSerializable.ReadXml(ReadContext context) {
      using (ReadContext xc = context.Read("rPr")) {
        // Loops until ReaderLocalName is null; the switch picks the reader for the current
        // element's name.
        while (xc.ReaderLocalName != null) {
          switch (xc.ReaderLocalName) {
            case "sz":
              // A sz element without a val falls back to 11, the same value the size field starts
              // with and WriteXml omits.
              Size = xc.ReadOptionalElementDoubleAttribute("sz", "val", 11D);
              break;
            case "b":
              // OR-ing with the current value means Bold, once set, stays true even if a later b
              // element says false.
              Bold = xc.ReadOptionalElementBooleanAttribute("b", false) || Bold;
              break;
            case "color":
              Foreground = SpreadsheetColor.ReadColor("color", xc);
              break;
            case "rFont":
              Name = xc.ReadOptionalElementStringAttribute("rFont", "val");
              break;
            case "family":
              Family = xc.ReadOptionalElementIntegerAttribute("family", "val", 0);
              break;
            case "condense":
              Condense = xc.ReadOptionalElementBooleanAttribute("condense", false);
              break;
            case "extend":
              Extend = xc.ReadOptionalElementBooleanAttribute("extend", false);
              break;
            case "u":
              // Both default arguments are default(UnderlineType), the enum's zero value.
              Underline = xc.ReadOptionalElementEnumAttribute("u", "val", default(UnderlineType), default(UnderlineType));
              break;
            case "vertAlign":
              // vertAlign and scheme use the non-optional enum reader, unlike the other elements.
              VerticalAlignment = xc.ReadElementEnumAttribute<VerticalRunAlignment>("vertAlign");
              break;
            case "scheme":
              FontScheme = xc.ReadElementEnumAttribute<FontSchemeType>("scheme");
              break;
            case "charset":
              CharSet = xc.ReadOptionalElementIntegerAttribute("charset");
              break;
            case "i":
              Italic = xc.ReadOptionalElementBooleanAttribute("i", false);
              break;
            case "strike":
              Strike = xc.ReadOptionalElementBooleanAttribute("strike", false);
              break;
            case "outline":
              Outline = xc.ReadOptionalElementBooleanAttribute("outline", false);
              break;
            case "shadow":
              Shadow = xc.ReadOptionalElementBooleanAttribute("shadow", false);
              break;
          }
        }
      }
    }

    void IOfficeXmlSerializable.WriteXml(WriteContext context) {
      using (WriteContext xc = context.Write("rPr")) {
        // Children are written in this fixed order whatever order they were read in; sz is omitted
        // when it equals 11.
        xc.WriteOptionalElementDoubleAttribute("sz", "val", Size, 11);
        // Bold is written only when true; a false value produces no b element.
        if (Bold) {
          xc.WriteOptionalElementBooleanAttribute("b", true, false);
        }

        if (Foreground != null) {
          Foreground.WriteXmlAs("color", xc);
        }

        xc.WriteOptionalElementStringAttribute("rFont", Name);
        xc.WriteOptionalElementIntegerAttribute("family", Family, 0);
        xc.WriteOptionalElementBooleanAttribute("condense", Condense, false);
        xc.WriteOptionalElementBooleanAttribute("extend", Extend, false);
        xc.WriteOptionalElementEnumAttribute("u", Underline, default(UnderlineType), default(UnderlineType));
        xc.WriteOptionalElementEnumAttribute("vertAlign", VerticalAlignment, VerticalRunAlignment.Baseline, VerticalRunAlignment.Baseline);
        xc.WriteOptionalElementEnumAttribute("scheme", FontScheme, FontSchemeType.None, FontSchemeType.None);
        // CharSet is passed as a nullable with no default argument, unlike family, whose value 0
        // is omitted.
        xc.WriteOptionalElementIntegerAttribute("charset", CharSet);
        xc.WriteOptionalElementBooleanAttribute("i", Italic, false);
        xc.WriteOptionalElementBooleanAttribute("strike", Strike, false);
        // Reads the field directly; Outline's getter returns the same value.
        xc.WriteOptionalElementBooleanAttribute("outline", outline, false);
        xc.WriteOptionalElementBooleanAttribute("shadow", Shadow, false);
      }
    }

    public int? CharSet {
      get { return charset; }
      set { charset = value; }
    }

    public bool Italic {
      get { return italic; }
      set { italic = value; }
    }

    public bool Strike {
      get { return strike; }
      set { strike = value; }
    }

    public bool Outline {
      get { return outline; }
      set { outline = value; }
    }

    public bool Shadow {
      get { return shadow; }
      set { shadow = value; }
    }

    public bool Condense {
      get { return condense; }
      set { condense = value; }
    }

    public bool Extend {
      get { return extend; }
      set { extend = value; }
    }

    public UnderlineType Underline {
      get { return underline; }
      set { underline = value; }
    }

    public VerticalRunAlignment VerticalAlignment {
      get { return verticalAlignment; }
      set { verticalAlignment = value; }
    }

    public FontSchemeType FontScheme {
      get { return fontScheme; }
      set { fontScheme = value; }
    }

    public String Name {
      get { return name; }
      set { name = value; }
    }

    private double size = 11D;
    public Double Size {
      get { return size; }
      set { size = value; }
    }

    public SpreadsheetColor Foreground {
      get { return foreground; }
      set { foreground = value; }
    }

    public int Family {
      get { return family; }
      set { family = value; }
    }

    public Boolean Bold {
      get { return _b; }
      set { _b = value; }
    }

    /// <summary>
    /// MemberwiseClone copies fields shallowly: value fields and the immutable name string are
    /// independent, but Foreground refers to the same SpreadsheetColor object as the original.
    /// </summary>
    internal RichTextRunProperties Clone() {
      return MemberwiseClone() as RichTextRunProperties;
    }


    /// <summary>
    /// Compares every field; the two-argument Equals calls resolve to the static object.Equals,
    /// which is true when both are null, false when one is, and otherwise defers to the first
    /// value's Equals, so boxed values compare by value.
    /// </summary>
    protected bool Equals(RichTextRunProperties richTextRunProperties) {
      if (richTextRunProperties == null) {
        return false;
      }

      if (!Equals(charset, richTextRunProperties.charset)) {
        return false;
      }

      if (!Equals(italic, richTextRunProperties.italic)) {
        return false;
      }

      if (!Equals(strike, richTextRunProperties.strike)) {
        return false;
      }

      if (!Equals(outline, richTextRunProperties.outline)) {
        return false;
      }

      if (!Equals(shadow, richTextRunProperties.shadow)) {
        return false;
      }

      if (!Equals(condense, richTextRunProperties.condense)) {
        return false;
      }

      if (!Equals(extend, richTextRunProperties.extend)) {
        return false;
      }

      if (!Equals(underline, richTextRunProperties.underline)) {
        return false;
      }

      if (!Equals(verticalAlignment, richTextRunProperties.verticalAlignment)) {
        return false;
      }

      if (!Equals(fontScheme, richTextRunProperties.fontScheme)) {
        return false;
      }

      if (!Equals(name, richTextRunProperties.name)) {
        return false;
      }

      // Size uses !=, so a NaN size never matches, even against another NaN; only the reference
      // check in Equals(object) makes such an instance equal to itself.
      if (size != richTextRunProperties.size) {
        return false;
      }

      // Colors compare through their own Equals, so two IndexedColor values with the same index
      // match even if their Color differs.
      if (!Equals(foreground, richTextRunProperties.foreground)) {
        return false;
      }

      if (family != richTextRunProperties.family) {
        return false;
      }

      if (!Equals(_b, richTextRunProperties._b)) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// The same reference short-circuits to true; any object that is not a RichTextRunProperties
    /// becomes null through the as cast and is unequal.
    /// </summary>
    public override bool Equals(object obj) {
      if (ReferenceEquals(this, obj)) {
        return true;
      }
      return Equals(obj as RichTextRunProperties);
    }

    /// <summary>
    /// Folds in the same fields Equals compares, using multiplier 29, so equal instances hash
    /// alike; a null charset hashes to 0 through Nullable.GetHashCode, and a null name or
    /// foreground adds 0.
    /// </summary>
    public override int GetHashCode() {
      int hashCode = charset.GetHashCode();
      hashCode = 29 * hashCode + italic.GetHashCode();
      hashCode = 29 * hashCode + strike.GetHashCode();
      hashCode = 29 * hashCode + outline.GetHashCode();
      hashCode = 29 * hashCode + shadow.GetHashCode();
      hashCode = 29 * hashCode + condense.GetHashCode();
      hashCode = 29 * hashCode + extend.GetHashCode();
      hashCode = 29 * hashCode + underline.GetHashCode();
      hashCode = 29 * hashCode + verticalAlignment.GetHashCode();
      hashCode = 29 * hashCode + fontScheme.GetHashCode();
      hashCode = 29 * hashCode + (name != null ? name.GetHashCode() : 0);
      hashCode = 29 * hashCode + size.GetHashCode();
      hashCode = 29 * hashCode + (foreground != null ? foreground.GetHashCode() : 0);
      // family is an int and is added as its own hash.
      hashCode = 29 * hashCode + family;
      hashCode = 29 * hashCode + _b.GetHashCode();
      return hashCode;
    }
  }
}
