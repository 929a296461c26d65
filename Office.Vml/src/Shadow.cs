/*
 * Reads and writes a v:shadow element. Colours, offsets, opacity, origin and matrix are kept as
 * raw strings; only the shadow type and two flags are parsed. ReadXmlCore and WriteXmlCore are the
 * ShapeElement overrides, and both go through the properties in the same order. The on and
 * obscured flags are plain booleans that default to false, so a missing attribute and an explicit
 * false give the same result after reading.
 */
using System;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml
{
    public class Shadow : ShapeElement
    {
        internal const string xmlName = "shadow";
        string _matrix;
        string _origin;
        string _offset2;
        string _color2;
        string _offset;
        string _opacity;
        string _color;
        /// <summary>
        /// Non-nullable, unlike _type, so absence can only be recorded as false.
        /// </summary>
        bool _obscured;
        ShadowType? _type;
        bool _on;
        string _id;
        
        internal override void ReadXmlCore(ReadContext context)
        {
            using (var r = context.Read(VmlConstants.VmlNamespace + xmlName))
            {
                Id = r.GetOptionalString("id");
                // false is the default both here and in the matching SetOptionalBoolean call, so
                // reading and writing agree on what an absent on attribute means.
                IsEnabled = r.GetOptionalBoolean("on", false);
                // Type stays nullable, so a missing type attribute is kept as null instead of
                // being mapped to an enum member.
                Type = r.GetOptionalEnum<ShadowType>("type");
                Obscured = r.GetOptionalBoolean("obscured", false);
                Color = r.GetOptionalString("color");
                Opacity = r.GetOptionalString("opacity");
                Offset = r.GetOptionalString("offset");
                Color2 = r.GetOptionalString("color2");
                Offset2 = r.GetOptionalString("offset2");
                Origin = r.GetOptionalString("origin");
                Matrix = r.GetOptionalString("matrix");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var w = context.Write(VmlConstants.VmlNamespace + xmlName))
            {
                w.SetOptionalString("id", Id);
                w.SetOptionalBoolean("on", IsEnabled, false);
                // The generic argument is inferred as ShadowType from the nullable Type property.
                w.SetOptionalEnum("type", Type);
                w.SetOptionalBoolean("obscured", Obscured, false);
                w.SetOptionalString("color", Color);
                w.SetOptionalString("opacity", Opacity);
                w.SetOptionalString("offset", Offset);
                w.SetOptionalString("color2", Color2);
                w.SetOptionalString("offset2", Offset2);
                w.SetOptionalString("origin", Origin);
                w.SetOptionalString("matrix", Matrix);
            }
        }

        public string Matrix
        {
            get { return _matrix; }
            set { _matrix = value; }
        }

        public string Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public string Offset2
        {
            get { return _offset2; }
            set { _offset2 = value; }
        }

        public string Color2
        {
            get { return _color2; }
            set { _color2 = value; }
        }

        public string Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        public string Opacity
        {
            get { return _opacity; }
            set { _opacity = value; }
        }

        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public Boolean Obscured
        {
            get { return _obscured; }
            set { _obscured = value; }
        }

        /// <summary>
        /// Null when the element had no type attribute.
        /// </summary>
        public ShadowType? Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Backs the on attribute.
        /// </summary>
        public Boolean IsEnabled
        {
            get { return _on; }
            set { _on = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
