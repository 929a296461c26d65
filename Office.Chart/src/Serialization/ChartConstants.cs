using Office.Core.Serialization;

namespace Office.Chart.Serialization {
  ///<summary> Helper to provide some consistency and readability to the code. </summary>
  public class ChartConstants {
    ///<summary> Used to distinguish enveloping XML document schema as containing a chart. </summary>
    public const string ChartContentType =
      "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";

    ///<summary> Containing schema definition for the xdr XML namespace prefix. Used to discriminate XML namespaces. </summary>
    public const string ChartDrawingNamespaceUri =
      "http://schemas.openxmlformats.org/drawingml/2006/chartDrawing";

    ///<summary> Schema prefix for the xdr schema. </summary>
    public const string ChartDrawingPrefix = "xdr";

    ///<summary> Containing schema definition for the c XML namespace prefix. Used to discriminate XML namespaces. </summary>
    public const string ChartNamespaceUri =
      "http://schemas.openxmlformats.org/drawingml/2006/chart";

    ///<summary> Schema prefix for the c schema. </summary>
    public const string ChartPrefix = "c";

    ///<summary> Defines the type of relationship in a container for a chart. Typically seen in .docx documents. </summary>
    public const string ChartRelationshipType =
      "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";

    ///<summary> Used to distinguish enveloping XML document schema as containing chart shapes. </summary>
    public const string ChartShapesContentType =
      "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml";

    ///<summary> Defines the type of relationship in a container for a chart shape. Typically seen in .docx documents. </summary>
    public const string ChartUserShapesRelationshipType =
      "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes";

    ///<summary> Represents the ChartDrawing XML schema namespace. </summary>
    public static readonly XmlNamespace ChartDrawingNamespace =
      new XmlNamespace(ChartDrawingPrefix, ChartDrawingNamespaceUri, false);

    ///<summary> Represents the Chart XML schema namespace. </summary>
    public static readonly XmlNamespace ChartNamespace = new XmlNamespace(ChartPrefix, ChartNamespaceUri, false);
  }
}
