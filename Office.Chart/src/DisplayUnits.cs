using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    /// <summary>
    /// The unit a value axis shows its numbers in (dispUnits), such as thousands or a custom
    /// factor, and the label that names it.
    /// </summary>
    public class DisplayUnits : IOfficeXmlSerializable
    {
        /// <summary>
        /// A CustomUnit or a BuiltInUnit; one is required.
        /// </summary>
        public Unit Unit { get; set; }

        /// <summary>
        /// The label of the unit, or null when it is not shown.
        /// </summary>
        public DisplayUnitsLabel Label { get; set; }

        public ExtensionElement Extension { get; set; }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext reader = context.Read("dispUnits"))
            {
                Unit = Unit.ReadFrom(reader);
                Label = reader.ReadOptionalElement<DisplayUnitsLabel>("dispUnitsLbl");
                Extension = reader.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext writer = context.Write("dispUnits"))
            {
                writer.WriteElement(Unit);
                writer.WriteOptionalElement(Label);
                writer.WriteOptionalElement(Extension);
            }
        }
    }

    /// <summary>
    /// The label of a display unit (dispUnitsLbl): its layout, text and shape and text
    /// properties.
    /// </summary>
    public class DisplayUnitsLabel : IOfficeXmlSerializable
    {
        public Layout Layout { get; set; }

        public Text Text { get; set; }

        public ShapeProperties ShapeProperties { get; set; }

        public TextBody TextProperties { get; set; }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext reader = context.Read("dispUnitsLbl"))
            {
                Layout = reader.ReadOptionalElement<Layout>("layout");
                Text = reader.ReadOptionalElement<Text>("tx");
                ShapeProperties = reader.ReadOptionalElement<ShapeProperties>("spPr");
                TextProperties = reader.ReadOptionalElementAs<TextBody>("txPr");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext writer = context.Write("dispUnitsLbl"))
            {
                writer.WriteOptionalElement(Layout);
                writer.WriteOptionalElement(Text);
                writer.WriteOptionalElement(ShapeProperties);
                writer.WriteOptionalElementAs(TextProperties, "txPr");
            }
        }
    }
}
