/*
 * Links a drawing's graphic frame to a chart stored in a separate package part. Reading walks
 * graphic, graphicData and chart, follows the chart element's relationship id to its target part,
 * and parses that part with its own reader and context into a fresh ChartArea. Writing emits the
 * same wrapper elements, reserves a chart part URI, creates the relationship and part through a
 * related context, stores the relationship id on the chart element, and serializes ChartSpace into
 * that part.
 */
using System.Text;
using System.Xml;
using Office.Chart.Serialization;
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Chart
{
    public class Graphic : IOfficeXmlSerializable
    {
        #region fields
        private ChartArea _chart;
        #endregion

        #region properties
        /// <summary>
        /// Created on first read when unset; assigning null makes the next read create a new empty
        /// ChartArea.
        /// </summary>
        public ChartArea ChartSpace
        {
            get
            {
                if (_chart == null)
                {
                    _chart = new ChartArea();
                }
                return _chart;
            }
            set { _chart = value; }
        }
        #endregion

        #region serialization
        void IOfficeXmlSerializable.ReadXml(Office.Core.Serialization.ReadContext context)
        {
            using (Office.Core.Serialization.ReadContext cGraphic = context.Read("graphic"))
            {
                using (Office.Core.Serialization.ReadContext cGraphicData = cGraphic.Read("graphicData"))
                {
                    using (Office.Core.Serialization.ReadContext cChart = cGraphicData.Read("chart"))
                    {
                        var relationship =
                            cChart.Part.GetRelationship(
                                cChart.GetString(OfficeConstants.RelationshipNamespace + "id"));
                        // The relationship target is relative to its source part, so it is
                        // resolved against SourceUri before the part is looked up in the package.
                        var part = cChart.Part.Package.GetPart(
                            System.IO.Packaging.PackUriHelper.ResolvePartUri(
                                relationship.SourceUri, relationship.TargetUri));
                        // Replaced before parsing so content from an earlier chart is not mixed
                        // with the part being read.
                        this.ChartSpace = new ChartArea();
                        // DTD processing is ignored and no resolver is set, so the chart part
                        // cannot pull in external entities or documents while it is parsed.
                        using (var reader = new XmlTextReader(part.GetStream()) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })
                        {
                            var cChartNew = new ReadContext(reader, part, "http://schemas.openxmlformats.org/drawingml/2006/chart");
                            // The new context reads a different part, so the shared data of the
                            // outer context is copied into it before the chart is read.
                            cChartNew.CopyDataFrom(context);
                            var self = (IOfficeXmlSerializable)this.ChartSpace;
                            self.ReadXml(cChartNew);
                        }
                    }
                }
            }
        }

        void IOfficeXmlSerializable.WriteXml(Office.Core.Serialization.WriteContext context)
        {
            using (Office.Core.Serialization.WriteContext cGraphic = context.Write(DrawingConstants.DrawingNamespace + "graphic"))
            {
                using (Office.Core.Serialization.WriteContext cGraphicData = cGraphic.Write("graphicData"))
                {
                    cGraphicData.SetString("uri", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                    using (Office.Core.Serialization.WriteContext cChartSpace =
                        cGraphicData.Write(ChartConstants.ChartNamespace + "chart"))
                    {
                        // Gets the chart part's URI from this pattern, with the placeholder filled
                        // in by the context.
                        var uri = context.GetAvailableUri("./charts/chart{0}.xml");
                        using (var relatedContext = cChartSpace.CreateRelatedContext(ChartConstants.ChartNamespace,
                                                                                     uri, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart",
                                                                                     "application/vnd.openxmlformats-officedocument.drawingml.chart+xml"))
                        {
                            // The chart element carries only the relationship id; the chart
                            // content itself is written into the related part.
                            cChartSpace.SetString(OfficeConstants.RelationshipNamespace + "id",
                                                  relatedContext.Relationship.Id);
                            relatedContext.WriteElement(ChartSpace);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
