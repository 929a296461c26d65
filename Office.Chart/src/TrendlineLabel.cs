using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    /// <summary>
    /// The label of a trend line (trendlineLbl), showing its equation or R-squared value: its
    /// layout, text, number format and shape and text properties.
    /// </summary>
    public class TrendlineLabel : IOfficeXmlSerializable
    {
        public Layout Layout { get; set; }

        public Text Text { get; set; }

        public NumericFormat NumberFormat { get; set; }

        public ShapeProperties ShapeProperties { get; set; }

        public TextBody TextProperties { get; set; }

        public ExtensionElement Extension { get; set; }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext reader = context.Read("trendlineLbl"))
            {
                Layout = reader.ReadOptionalElement<Layout>("layout");
                Text = reader.ReadOptionalElement<Text>("tx");
                NumberFormat = reader.ReadOptionalElement<NumericFormat>("numFmt");
                ShapeProperties = reader.ReadOptionalElement<ShapeProperties>("spPr");
                TextProperties = reader.ReadOptionalElementAs<TextBody>("txPr");
                Extension = reader.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext writer = context.Write("trendlineLbl"))
            {
                writer.WriteOptionalElement(Layout);
                writer.WriteOptionalElement(Text);
                writer.WriteOptionalElement(NumberFormat);
                writer.WriteOptionalElement(ShapeProperties);
                writer.WriteOptionalElementAs(TextProperties, "txPr");
                writer.WriteOptionalElement(Extension);
            }
        }
    }
}
