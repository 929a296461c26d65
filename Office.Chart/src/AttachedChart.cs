/*
 * Links a drawing to a chart that lives in a separate related part. The drawing holds only a chart
 * element whose relationship id attribute points at that part, and the ChartArea itself is read
 * from or written into the part. Reading follows the id to open the related context. Writing
 * creates the part first, then records its relationship id on the chart element.
 */
using System.Text;
using Office.Core.Serialization;
using Office.Chart.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    public class AttachedChart : IOfficeXmlSerializable
    {
        public void ReadXml(ReadContext context)
        {
            using (ReadContext read = context.Read(
                ChartConstants.ChartNamespace + "chart"))
            {
                string id = read.GetString(OfficeConstants.RelationshipNamespace + "id");
                using (RelatedReadContext relations = read.OpenRelatedContext(id, "http://schemas.openxmlformats.org/drawingml/2006/chart"))
                {
                    ChartArea = new ChartArea();
                    // ReadXml is called through the interface reference with the related context,
                    // so the ChartArea is parsed from the chart part rather than from the drawing.
                    IOfficeXmlSerializable chart = ChartArea;
                    chart.ReadXml(relations);
                }
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext write
                = context.Write(ChartConstants.ChartNamespace + "chart"))
            {
                using (RelatedWriteContext relations = write.CreateRelatedContext(
                    ChartConstants.ChartNamespace,
                    write.GetAvailableUri("../charts/chart{0}.xml"),
                    "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart",
                    "application/vnd.openxmlformats-officedocument.drawingml.chart+xml"))
                {
                    relations.WriteElement(ChartArea);
                    write.SetString(OfficeConstants.RelationshipNamespace + "id", relations.Relationship.Id);
                }
            }
        }

        public ChartArea ChartArea { get; set; }
    }
}
