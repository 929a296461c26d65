/*
 * Reads the o:shapedefaults element into private fields and writes those fields back out as the
 * same element. ReadXml fills the attribute fields first, then loops over the child elements and
 * stores each recognised child in its own field. WriteXml emits the attributes and then each
 * stored child. The two methods share state only through these fields, so a write after a read
 * reproduces the content that was read, with the children in WriteXml's own order.
 */
using System;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// The o:shapedefaults element: default attributes and child elements that new shapes take.
    /// </summary>
    class ShapeDefaults : IOfficeXmlSerializable
    {
        /// <summary>
        /// Holds the parsed callout child, if one was read; it is written back between extrusion
        /// and lock.
        /// </summary>
        Callout callout;

        /// <summary>
        /// Nullable, like the other value fields below, so that an attribute missing on read can be
        /// told apart from false or zero.
        /// </summary>
        Ext? _Ext;
        int? _spidmax;
        string _style;
        bool? _fillAttr;
        bool? _strokeAttr;
        string _fillcolor;
        string _strokecolor;
        bool? _allowincell;

        TextBox _textbox;
        Shadow _shadow;
        Skew _skew;
        Extrusion _extrusion;
        Lock _lock;
        ColorMru _colormru;
        ColorMenu _colormenu;
        Stroke _stroke;
        Office.Vml.Fill _fill;

        public void ReadXml(ReadContext context)
        {
            using (ReadContext element = context.Read(VmlConstants.OfficeNamespace + "shapedefaults"))
            {

                // The ext attribute is looked up in the VML namespace even though the element
                // itself is in the office namespace.
                _Ext = element.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                _spidmax = element.GetOptionalInteger("spidmax");
                _style = element.GetOptionalString("style");

                // The fill and stroke attributes are kept apart from the fill and stroke child
                // elements (_fill and _stroke), even though they share a local name.
                _fillAttr = element.GetOptionalBoolean("fill");
                _fillcolor = element.GetOptionalString("fillcolor");
                _strokeAttr = element.GetOptionalBoolean("stroke");
                _strokecolor = element.GetOptionalString("strokecolor");

                _allowincell = element.GetOptionalBoolean(VmlConstants.OfficeNamespace + "allowincell");

                // Loops while a child element is present; each read in the switch moves past one
                // child.
                while (element.ReaderLocalName != null)
                {
                    // Matches on the local name only, so a child with one of these names is
                    // accepted whatever its namespace.
                    switch (element.ReaderLocalName)
                    {
                        case "fill":
                            // A repeated child of the same name overwrites the field, so only the
                            // last one read is kept and written.
                            _fill = element.ReadElement<Office.Vml.Fill>();
                            break;
                        case "stroke":
                            _stroke = element.ReadElement<Stroke>();
                            break;
                        case "textbox":
                            _textbox = element.ReadElement<TextBox>();
                            break;
                        case "shadow":
                            _shadow = element.ReadElement<Shadow>();
                            
                            break;
                        case "skew":
                            _skew =  element.ReadElement<Skew>();
                            break;
                        case "extrusion":
                            _extrusion =  element.ReadElement<Extrusion>();

                            break;
                        case "callout":
                            callout = element.ReadElement<Callout>();
                            break;
                        case "lock":
                            _lock = element.ReadElement<Lock>();
                            break;
                        case "colormru":
                            _colormru = element.ReadElement<ColorMru>();
                            break;
                        case "colormenu":
                            _colormenu = element.ReadElement<ColorMenu>();

                            break;
                        default:
                            // Any other child ends the whole read with an exception, as in
                            // shapelayout.
                            throw new NotImplementedException(element.ReaderLocalName);

                    }

                }
            }
        }

        public void WriteXml(WriteContext context)
        {
            // Declares the office namespace before the element is written, so the prefix is in
            // scope for it and its attributes.
            context.DeclareNamespace(VmlConstants.OfficeNamespace);
            // Attributes are set before any child is written, because the context can no longer
            // add attributes to the element once child content has started.
            using (WriteContext element = context.Write(VmlConstants.OfficeNamespace + "shapedefaults"))
            {
                element.SetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext", _Ext);
                element.SetOptionalInteger("spidmax", _spidmax);
                element.SetOptionalString("style", _style);
                // The fill and stroke attributes are written before their colours, although
                // ReadXml reads them in a different order; attribute order does not matter in XML.
                element.SetOptionalBoolean("fill", _fillAttr);
                element.SetOptionalString("fillcolor", _fillcolor);
                element.SetOptionalBoolean("stroke", _strokeAttr);
                element.SetOptionalString("strokecolor", _strokecolor);
                element.SetOptionalBoolean(VmlConstants.OfficeNamespace + "allowincell", _allowincell);

                // Children are written in a fixed order, whatever order they were read in.
                element.WriteOptionalElement(_fill);
                element.WriteOptionalElement(_stroke);
                element.WriteOptionalElement(_textbox);
                element.WriteOptionalElement(_shadow);
                element.WriteOptionalElement(_skew);
                element.WriteOptionalElement(_extrusion);
                // A callout is written after extrusion and before lock, matching its place in the
                // switch in ReadXml.
                element.WriteOptionalElement(callout);
                element.WriteOptionalElement(_lock);
                element.WriteOptionalElement(_colormru);
                element.WriteOptionalElement(_colormenu);
            }
        }
    }
}
