using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Office.Core.Serialization;
using Office.Spreadsheet.Data;
using Office.Spreadsheet.PivotTable;
using Xunit;

namespace Office.Spreadsheet.Tests
{
    /// <summary>
    /// Pieces of SpreadsheetML parts read and written without a workbook, the calculation order
    /// of dependent nodes, and the built-in style resources.
    /// </summary>
    public class SpreadsheetPartTests
    {
        private const string MainNs = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

        private static ReadContext Reader(string xml)
        {
            return new ReadContext(new XmlTextReader(new StringReader(xml)), null, MainNs);
        }

        private static string Write(System.Action<WriteContext> write)
        {
            StringWriter text = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(text))
            {
                write(new WriteContext(new XmlNamespace(null, MainNs, false), writer, null));
            }
            return text.ToString();
        }

        [Fact]
        public void CellFormula_SharedAndNormal()
        {
            SerializationCellFormula shared = Reader("<f xmlns=\"" + MainNs + "\" t=\"shared\" ref=\"B1:B3\" si=\"4\">A1*2</f>")
                .ReadElement<SerializationCellFormula>();
            SerializationCellFormula normal = Reader("<f xmlns=\"" + MainNs + "\">SUM(A1:A2)</f>")
                .ReadElement<SerializationCellFormula>();

            Assert.Equal(CellFormulaType.Shared, shared.Type);
            Assert.Equal("B1:B3", shared.Reference);
            Assert.Equal(4, shared.si);
            Assert.Equal("A1*2", shared.Text);
            Assert.Equal(CellFormulaType.Normal, normal.Type);
            Assert.Equal("SUM(A1:A2)", normal.Text);
            Assert.Null(normal.Reference);
        }

        [Fact]
        public void Connection_TextImport_ReadThenWritten()
        {
            string xml = "<connection xmlns=\"" + MainNs + "\" id=\"1\" name=\"Prices\" type=\"6\" refreshedVersion=\"3\" background=\"1\">" +
                         "<textPr sourceFile=\"C:\\data\\prices.csv\" tab=\"0\" comma=\"1\" qualifier=\"none\">" +
                         "<textFields><textField/><textField type=\"text\" position=\"5\"/></textFields></textPr></connection>";

            TextConnection connection = Assert.IsType<TextConnection>(DataConnection.ReadConnection(Reader(xml)));

            Assert.Equal(DataConnectionType.Text, connection.Type);
            Assert.Equal("Prices", connection.Name);
            Assert.True(connection.Comma);
            Assert.False(connection.Tab);
            Assert.Equal(TextQualifier.None, connection.Qualifier);
            Assert.Equal(2, connection.Fields.Count);
            Assert.Equal(5, connection.Fields[1].Position);
            XElement written = XElement.Parse(Write(w => ((IOfficeXmlSerializable)connection).WriteXml(w)));
            XElement textPr = written.Elements().Single();
            Assert.Equal("textPr", textPr.Name.LocalName);
            Assert.Equal("1", (string)textPr.Attribute("comma"));
            Assert.Null(textPr.Attribute("delimited"));
            Assert.Equal(2, textPr.Elements().Single().Elements().Count());
        }

        [Fact]
        public void Connection_WithTwoPropertiesChildren_KeepsBothInOrder()
        {
            string xml = "<connection xmlns=\"" + MainNs + "\" id=\"2\" type=\"5\" refreshedVersion=\"3\">" +
                         "<dbPr connection=\"Provider=MSOLAP\" command=\"Sales\"/><olapPr rowDrillCount=\"500\"/></connection>";

            ComplexConnection connection = Assert.IsType<ComplexConnection>(DataConnection.ReadConnection(Reader(xml)));

            Assert.IsType<DatabaseConnection>(connection.Previous);
            Assert.IsType<OlapConnection>(connection.Connection);
            Assert.Equal(DataConnectionType.OleDb, connection.Type);
            XElement written = XElement.Parse(Write(w => ((IOfficeXmlSerializable)connection).WriteXml(w)));
            Assert.Equal(new[] { "dbPr", "olapPr" }, written.Elements().Select(e => e.Name.LocalName));
        }

        [Fact]
        public void PivotNumber_SavedUnderADecimalCommaCulture_KeepsAPoint()
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                PivotTableNumber number = new PivotTableNumber();
                number.ReadXml(Reader("<n xmlns=\"" + MainNs + "\" v=\"1.5\"/>"));
                Assert.Equal("1.5", (string)XElement.Parse(Write(number.WriteXml)).Attribute("v"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PivotTableDefinition_AutoFormatAttributes_AreWrittenBack()
        {
            string xml = "<pivotTableDefinition xmlns=\"" + MainNs + "\" name=\"Pivot\" cacheId=\"3\" dataCaption=\"Values\" " +
                         "autoFormatId=\"4096\" applyNumberFormats=\"0\" applyAlignmentFormats=\"1\" applyWidthHeightFormats=\"1\">" +
                         "<location ref=\"A3:B5\" firstHeaderRow=\"1\" firstDataRow=\"1\" firstDataCol=\"1\"/>" +
                         "<pivotFields count=\"1\"><pivotField showAll=\"0\"/></pivotFields></pivotTableDefinition>";
            using (Package package = Package.Open(new MemoryStream(), FileMode.Create))
            {
                PackagePart part = package.CreatePart(new System.Uri("/xl/pivotTables/pivotTable1.xml", System.UriKind.Relative), "application/xml");
                PivotTableDefinition definition = new PivotTableDefinition();
                definition.ReadXml(new ReadContext(new XmlTextReader(new StringReader(xml)), part, MainNs));

                XElement written = XElement.Parse(Write(w =>
                {
                    w.SetData(typeof(PivotCacheManager), new PivotCacheManager());
                    definition.WriteXml(w);
                }));
                Assert.Equal("4096", (string)written.Attribute("autoFormatId"));
                Assert.Equal("1", (string)written.Attribute("applyAlignmentFormats"));
                Assert.Equal("1", (string)written.Attribute("applyWidthHeightFormats"));
                Assert.Null(written.Attribute("applyNumberFormats"));
            }
        }

        [Fact]
        public void StandardFormats_MapBuiltInIds()
        {
            Assert.Equal(0, StandardFormats.GetFormatId("General"));
            Assert.Equal(10, StandardFormats.GetFormatId("0.00%"));
            Assert.Equal(49, StandardFormats.GetFormatId("@"));
            Assert.Equal(-1, StandardFormats.GetFormatId("0.000"));
        }

        private class Node : IDependencyNode
        {
            private readonly List<IDependencyNode> _dependents = new List<IDependencyNode>();
            private readonly List<string> _log;
            public readonly string Name;
            public bool Changes = true;

            public Node(string name, List<string> log)
            {
                Name = name;
                _log = log;
            }

            public IEnumerable<IDependencyNode> Dependents() { return _dependents; }
            public void AddDependent(IDependencyNode node) { _dependents.Add(node); }
            public void RemoveDependent(IDependencyNode node) { _dependents.Remove(node); }
            public void ChainRecalc() { }

            public bool ProcessChange()
            {
                _log.Add(Name);
                return Changes;
            }
        }

        [Fact]
        public void CalculationChain_RunsPrecedentsFirstAndStopsAtUnchangedNodes()
        {
            // a feeds b and c; b feeds c and d; d feeds e, but d's value does not change.
            List<string> log = new List<string>();
            Node a = new Node("a", log), b = new Node("b", log), c = new Node("c", log), d = new Node("d", log), e = new Node("e", log);
            a.AddDependent(b);
            a.AddDependent(c);
            b.AddDependent(c);
            b.AddDependent(d);
            d.AddDependent(e);
            d.Changes = false;

            new CalculationChain(new IDependencyNode[] { a }).Calculate();

            Assert.Equal("a", log[0]);
            Assert.True(log.IndexOf("b") < log.IndexOf("c"));
            Assert.Contains("d", log);
            Assert.DoesNotContain("e", log);
            Assert.Equal(4, log.Count);
        }

        [Fact]
        public void BuiltInStyleResources_HoldEveryNamedStyle()
        {
            XDocument presets = XDocument.Parse(TableStyleResources.presetTableStyles);
            HashSet<string> names = new HashSet<string>(presets.Descendants("tableStyle").Select(s => (string)s.Attribute("name")));
            IEnumerable<string> tableNames = typeof(TableStyles).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Select(p => "TableStyle" + p.Name);
            IEnumerable<string> pivotNames = typeof(PivotTableStyles).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Select(p => p.Name);
            Assert.Equal(144, tableNames.Count() + pivotNames.Count());
            Assert.All(tableNames.Concat(pivotNames), name => Assert.Contains(name, names));

            XNamespace ns = MainNs;
            XDocument styles = XDocument.Parse(StyleResources.Styles);
            List<XElement> cellStyles = styles.Descendants(ns + "cellStyle").ToList();
            Assert.Equal(47, cellStyles.Count);
            Assert.Contains(cellStyles, s => (string)s.Attribute("name") == "Normal" && (string)s.Attribute("builtinId") == "0");
            Assert.Equal(cellStyles.Count, styles.Descendants(ns + "cellStyleXfs").Elements().Count());
        }

        [Fact]
        public void ValuesFilter_MatchesABooleanOrAnErrorByItsText()
        {
            // A cell's constructor needs a workbook, which needs PresentationCore; the filter reads only its value.
            Cell cell = (Cell)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Cell));
            FieldInfo value = typeof(Cell).GetField("_value", BindingFlags.NonPublic | BindingFlags.Instance);
            ValuesFilter filter = new ValuesFilter();
            filter.Filters.Add("TRUE");
            filter.Filters.Add("#N/A");
            value.SetValue(cell, true);
            Assert.True(filter.GetValue(cell));
            value.SetValue(cell, Errors.NaError);
            Assert.True(filter.GetValue(cell));
        }
    }
}
