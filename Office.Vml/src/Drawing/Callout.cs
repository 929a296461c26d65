using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// A callout (o:callout): how its line and text box are drawn. The values are kept as
    /// written.
    /// </summary>
    internal class Callout : ShapeElement
    {
        internal const string xmlName = "callout";

        public Ext? Ext { get; set; }
        public string On { get; set; }
        public string Type { get; set; }
        public string Gap { get; set; }
        public string Angle { get; set; }
        public string DropAuto { get; set; }
        public string Drop { get; set; }
        public string Distance { get; set; }
        public string LengthSpecified { get; set; }
        public string Length { get; set; }
        public string AccentBar { get; set; }
        public string TextBorder { get; set; }
        public string MinusX { get; set; }
        public string MinusY { get; set; }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.OfficeNamespace + xmlName))
            {
                Ext = c.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                On = c.GetOptionalString("on");
                Type = c.GetOptionalString("type");
                Gap = c.GetOptionalString("gap");
                Angle = c.GetOptionalString("angle");
                DropAuto = c.GetOptionalString("dropauto");
                Drop = c.GetOptionalString("drop");
                Distance = c.GetOptionalString("distance");
                LengthSpecified = c.GetOptionalString("lengthspecified");
                Length = c.GetOptionalString("length");
                AccentBar = c.GetOptionalString("accentbar");
                TextBorder = c.GetOptionalString("textborder");
                MinusX = c.GetOptionalString("minusx");
                MinusY = c.GetOptionalString("minusy");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.OfficeNamespace + xmlName))
            {
                c.SetOptionalEnum(VmlConstants.VmlNamespace + "ext", Ext);
                c.SetOptionalString("on", On);
                c.SetOptionalString("type", Type);
                c.SetOptionalString("gap", Gap);
                c.SetOptionalString("angle", Angle);
                c.SetOptionalString("dropauto", DropAuto);
                c.SetOptionalString("drop", Drop);
                c.SetOptionalString("distance", Distance);
                c.SetOptionalString("lengthspecified", LengthSpecified);
                c.SetOptionalString("length", Length);
                c.SetOptionalString("accentbar", AccentBar);
                c.SetOptionalString("textborder", TextBorder);
                c.SetOptionalString("minusx", MinusX);
                c.SetOptionalString("minusy", MinusY);
            }
        }
    }
}
