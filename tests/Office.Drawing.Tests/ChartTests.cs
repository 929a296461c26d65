using System;
using System.Linq;
using System.Xml.Linq;
using Office.Chart;
using Office.Core.Serialization;
using Xunit;

namespace Office.Drawing.Tests
{
    /// <summary>
    /// The data of chart series: categories and values given as cell references with their
    /// cached values, or as literal data; and the axes that a chart names.
    /// </summary>
    public class ChartTests
    {
        private const string C = "http://schemas.openxmlformats.org/drawingml/2006/chart";

        private const string References =
            "<c:cat><c:strRef><c:f>Sheet1!$A$1:$A$2</c:f><c:strCache><c:ptCount val='2'/><c:pt idx='0'><c:v>North</c:v></c:pt>" +
            "<c:pt idx='1'><c:v>South</c:v></c:pt></c:strCache></c:strRef></c:cat>" +
            "<c:val><c:numRef><c:f>Sheet1!$B$1:$B$2</c:f><c:numCache><c:formatCode>General</c:formatCode><c:ptCount val='2'/>" +
            "<c:pt idx='0'><c:v>3</c:v></c:pt><c:pt idx='1'><c:v>4.5</c:v></c:pt></c:numCache></c:numRef></c:val>";

        private const string Literals =
            "<c:cat><c:strLit><c:ptCount val='1'/><c:pt idx='0'><c:v>Total</c:v></c:pt></c:strLit></c:cat>" +
            "<c:val><c:numLit><c:formatCode>0.0</c:formatCode><c:ptCount val='1'/><c:pt idx='0'><c:v>7.5</c:v></c:pt></c:numLit></c:val>";

        private static LineSeries ReadSeries(string data)
        {
            return XmlAssert.Read<LineSeries>("<c:ser xmlns:c='" + C + "'><c:idx val='0'/><c:order val='0'/>" + data + "</c:ser>");
        }

        /// <summary>
        /// The cat and val elements of the written series, which also writes a default title and
        /// shape properties.
        /// </summary>
        private static string WrittenData(LineSeries series)
        {
            XElement written = XElement.Parse(XmlAssert.Write(series, new XmlNamespace("c", C, false)));
            XNamespace c = C;
            return "<c:data xmlns:c='" + C + "'>" + written.Element(c + "cat") + written.Element(c + "val") + "</c:data>";
        }

        [Fact]
        public void Series_CellReferences_AreReadAndWrittenBackWithTheirCaches()
        {
            LineSeries series = ReadSeries(References);

            Assert.Equal("Sheet1!$A$1:$A$2", Assert.IsAssignableFrom<StringReference>(series.Categories).Formula);
            Assert.Equal("Sheet1!$B$1:$B$2", Assert.IsAssignableFrom<NumericReference>(series.Values).Formula);
            XmlAssert.SameXml("<c:data xmlns:c='" + C + "'>" + References + "</c:data>", WrittenData(series));
        }

        [Fact]
        public void Series_LiteralData_IsReadAsLiterals()
        {
            LineSeries series = ReadSeries(Literals);

            Assert.Equal("Total", Assert.IsType<StringData>(series.Categories).StringValues.Single().Value);
            Assert.Equal("0.0", Assert.IsType<NumericLiteral>(series.Values).FormatCode);
            XmlAssert.SameXml("<c:data xmlns:c='" + C + "'>" + Literals + "</c:data>", WrittenData(series));
        }

        [Fact]
        public void Series_DataPointExtensions_AreWrittenBackInTheirList()
        {
            const string flags = "<c:invertIfNegative val='0'/><c:bubble3D val='0'/>";
            const string points = "<c:dPt><c:idx val='0'/>" + flags + "</c:dPt><c:dPt><c:idx val='1'/>" + flags + "<c:extLst><c:ext uri='{1}'/></c:extLst></c:dPt>";
            LineSeries series = ReadSeries(points + Literals);

            XNamespace c = C;
            XElement written = XElement.Parse(XmlAssert.Write(series, new XmlNamespace("c", C, false)));
            XmlAssert.SameXml("<c:data xmlns:c='" + C + "'>" + points + "</c:data>",
                              "<c:data xmlns:c='" + C + "'>" + string.Concat(written.Elements(c + "dPt")) + "</c:data>");
        }

        [Fact]
        public void BarSeries_PictureOptionsBeforeTheDataPoints_AreReadWithTheDataAndWrittenInThatOrder()
        {
            const string options = "<c:pictureOptions><c:pictureFormat val='stack'/></c:pictureOptions>" +
                                   "<c:dPt><c:idx val='0'/><c:invertIfNegative val='0'/><c:bubble3D val='0'/></c:dPt>";
            BarSeries series = XmlAssert.Read<BarSeries>("<c:ser xmlns:c='" + C + "'><c:idx val='0'/><c:order val='0'/>" + options + References + "</c:ser>");

            Assert.Single(series.DataPoints);
            Assert.IsAssignableFrom<StringReference>(series.Categories);
            XNamespace c = C;
            XElement written = XElement.Parse(XmlAssert.Write(series, new XmlNamespace("c", C, false)));
            XmlAssert.SameXml("<c:data xmlns:c='" + C + "'>" + options + References + "</c:data>",
                              "<c:data xmlns:c='" + C + "'>" + string.Concat(written.Elements().Where(e => e.Name != c + "idx" && e.Name != c + "order" && e.Name != c + "tx" && e.Name != c + "spPr")) + "</c:data>");
        }

        [Fact]
        public void NumericLiteral_WithAMissingValue_CountsEveryPosition()
        {
            string written = XmlAssert.Write(new NumericLiteral(new double?[] { 1, null, 4 }), new XmlNamespace("c", C, false));

            XmlAssert.SameXml("<c:numLit xmlns:c='" + C + "'><c:formatCode>General</c:formatCode><c:ptCount val='3'/>" +
                              "<c:pt idx='0'><c:v>1</c:v></c:pt><c:pt idx='2'><c:v>4</c:v></c:pt></c:numLit>", written);
        }

        /// <summary>Writes the chart in a plot area and reads the one chart back.</summary>
        private static SurfaceChart WrittenAndReadBack(SurfaceChart chart)
        {
            PlotArea plotArea = new PlotArea();
            plotArea.Charts.Add(chart);
            // The shape properties, which need WPF types to be read, are taken out.
            XElement xml = XElement.Parse(XmlAssert.Write(plotArea, new XmlNamespace("c", C, false)));
            xml.Descendants(XName.Get("spPr", C)).Remove();

            return Assert.IsType<SurfaceChart>(Assert.Single(XmlAssert.Read<PlotArea>(xml.ToString()).Charts));
        }

        [Fact]
        public void SurfaceChart_WithoutAThirdAxis_IsReadBackAfterItIsWritten()
        {
            SurfaceChart chart = WrittenAndReadBack(new SurfaceChart { FirstAxis = new CategoryAxis(), SecondAxis = new ValueAxis() });

            Assert.IsType<CategoryAxis>(chart.FirstAxis);
            Assert.IsType<ValueAxis>(chart.SecondAxis);
            Assert.Null(chart.ThirdAxis);
        }

        [Fact]
        public void SurfaceChart_WithASeriesAxis_IsWrittenWithThatAxisAndReadBack()
        {
            ValueAxis values = new ValueAxis();
            SurfaceChart chart = WrittenAndReadBack(new SurfaceChart { FirstAxis = new CategoryAxis(), SecondAxis = values, ThirdAxis = new SeriesAxis { CrossAxis = values } });

            Assert.IsType<SeriesAxis>(chart.ThirdAxis);
        }

        [Fact]
        public void Series_CategoriesOfAnUnknownKind_AreRefused()
        {
            Assert.Throws<NotSupportedException>(() => ReadSeries("<c:cat><c:dateRef/></c:cat>"));
        }
    }
}
