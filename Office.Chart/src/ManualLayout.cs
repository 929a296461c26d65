/*
 * Holds a manual layout: a target, x, y, width and height modes, the four position and size
 * values, and an optional extension element. It is serialized as a "manualLayout" element through
 * the explicit IOfficeXmlSerializable implementation. Each child element is optional and has a
 * default: Outer for the target, Factor for every mode and 0 for every number. The width and
 * height modes are protected, so outside code only reaches them through serialization or a
 * subclass.
 */
using Office.Core.Serialization;
namespace Office.Chart
{
  public class ManualLayout : IOfficeXmlSerializable
  {
    private ExtensionElement _extension;
    private double _h;
    private LayoutTarget _layoutTarget;
    private double _w;
    private double _x;
    private LayoutMode _xMode;
    private double _y;
    private LayoutMode _yMode;
    public ExtensionElement Extension
    {
      get { return _extension; }
      set { _extension = value; }
    }

    public LayoutTarget LayoutTarget
    {
      get { return _layoutTarget; }
      set { _layoutTarget = value; }
    }

    public LayoutMode XMode
    {
      get { return _xMode; }
      set { _xMode = value; }
    }

    public LayoutMode YMode
    {
      get { return _yMode; }
      set { _yMode = value; }
    }

    public double X
    {
      get { return _x; }
      set { _x = value; }
    }

    public double Y
    {
      get { return _y; }
      set { _y = value; }
    }

    public double Width
    {
      get { return _w; }
      set { _w = value; }
    }

    public double Height
    {
      get { return _h; }
      set { _h = value; }
    }

    #region IOfficeXmlSerializable Members

    void IOfficeXmlSerializable.ReadXml(ReadContext context)
    {
      using (var reader = context.Read("manualLayout"))
      {
        // The target is stored straight into its field, while the modes go through their
        // properties. Those properties only store the value, so both ways have the same effect.
        _layoutTarget = reader.ReadOptionalElementEnumAttribute("layoutTarget", "val", LayoutTarget.Outer, LayoutTarget.Outer);
        XMode = reader.ReadOptionalElementEnumAttribute("xMode", "val", LayoutMode.Factor, LayoutMode.Factor);
        YMode = reader.ReadOptionalElementEnumAttribute("yMode", "val", LayoutMode.Factor, LayoutMode.Factor);
        WidthMode = reader.ReadOptionalElementEnumAttribute("wMode", "val", LayoutMode.Factor, LayoutMode.Factor);
        HeightMode = reader.ReadOptionalElementEnumAttribute("hMode", "val", LayoutMode.Factor, LayoutMode.Factor);
        // A missing x, y, w or h element reads as 0, the same default the writer passes for these
        // values.
        X = reader.ReadOptionalElementDoubleAttribute("x", "val", 0);
        Y = reader.ReadOptionalElementDoubleAttribute("y", "val", 0);
        Width = reader.ReadOptionalElementDoubleAttribute("w", "val", 0);
        Height = reader.ReadOptionalElementDoubleAttribute("h", "val", 0);
        // Stays null when no extLst element is present.
        Extension = reader.ReadOptionalElement<ExtensionElement>("extLst");
      }
    }

    /// <summary>
    /// Read and written alongside XMode and YMode, but not public, so callers outside the type
    /// cannot set them.
    /// </summary>
    protected LayoutMode HeightMode { get; set; }

    protected LayoutMode WidthMode { get; set; }
    void IOfficeXmlSerializable.WriteXml(WriteContext context)
    {
      using (var writer = context.Write("manualLayout"))
      {
        // Uses the same element names, the "val" attribute and the same defaults as ReadXml, so
        // the two methods stay symmetric.
        writer.WriteOptionalElementEnumAttribute("layoutTarget", "val", LayoutTarget, LayoutTarget.Outer, LayoutTarget.Outer);

        writer.WriteOptionalElementEnumAttribute("xMode", "val", XMode, LayoutMode.Factor, LayoutMode.Factor);
        writer.WriteOptionalElementEnumAttribute("yMode", "val", YMode, LayoutMode.Factor, LayoutMode.Factor);
        writer.WriteOptionalElementEnumAttribute("wMode", "val", WidthMode, LayoutMode.Factor, LayoutMode.Factor);
        writer.WriteOptionalElementEnumAttribute("hMode", "val", HeightMode, LayoutMode.Factor, LayoutMode.Factor);

        writer.WriteOptionalElementDoubleAttribute("x", "val", X, 0);
        writer.WriteOptionalElementDoubleAttribute("y", "val", Y, 0);
        writer.WriteOptionalElementDoubleAttribute("w", "val", Width, 0);
        writer.WriteOptionalElementDoubleAttribute("h", "val", Height, 0);
        // The extension element is passed as-is and may be null.
        writer.WriteOptionalElement(Extension);
      }
    }
    #endregion
  }
}
