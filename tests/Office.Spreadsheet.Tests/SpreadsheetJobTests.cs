using System.Collections.Generic;
using System.IO;
using System.Xml;
using Office.Core.Serialization;
using Office.Spreadsheet.Extensibility;
using Office.Spreadsheet.StandardAddIn;
using Xunit;

namespace Office.Spreadsheet.Tests
{
    /// <summary>
    /// Jobs of the spreadsheet library that run without a workbook (which needs PresentationCore):
    /// reading parts, worksheet functions called on cells, inline strings written back.
    /// </summary>
    public class SpreadsheetJobTests
    {
        private const string MainNs = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

        private static ReadContext Reader(string xml)
        {
            return new ReadContext(new XmlTextReader(new StringReader(xml)), null, MainNs);
        }

        /// <summary>
        /// A cell of the sheet, as the formula engine hands it to a function.
        /// </summary>
        private class ValueCell : ICell
        {
            public ValueCell(object value) { Value = value; }
            public object Value { get; private set; }
            public IWorksheet Worksheet { get { return null; } }
            public IRange ToRange() { return null; }
            public bool ContainsFunction(string p) { return false; }
            public object Info(string info_type) { return null; }
            public int ColumnIndex { get { return 0; } }
            public int RowIndex { get { return 0; } }
        }

        /// <summary>
        /// A range of one column of cells, as the formula engine hands a reference to a function.
        /// </summary>
        private class ColumnRange : IRange
        {
            private readonly ICell[] _cells;
            public ColumnRange(params object[] values) { _cells = System.Array.ConvertAll(values, v => (ICell)new ValueCell(v)); }
            public IEnumerable<ICell> GetNonEmptyCells() { return _cells; }
            public ICell FirstCell { get { return _cells[0]; } }
            public int ColumnSpan { get { return 1; } }
            public int RowSpan { get { return _cells.Length; } }
            public ICell this[int row, int column] { get { return _cells[row]; } }
            public int RowIndex { get { return 0; } }
            public int ColumnIndex { get { return 0; } }
            public int Areas { get { return 1; } }
            public IWorksheet Worksheet { get { return null; } }
            public IRange GetRowRange(int index) { return null; }
            public IRange GetColumnRange(int index) { return this; }
        }

        private class Probe : AddInFunction
        {
            public Probe(string name, System.Type type) : base(type.GetMethod(name), null) { }
            public object Call(params object[] args) { return InvokeImp(null, null, null, args); }
        }

        [Fact]
        public void ReadContext_AParentReadsItsCurrentChildsAttributes()
        {
            // As StyleSheet reads each xf and SpreadsheetColor a colour: through the parent.
            using (ReadContext xfs = Reader("<cellXfs xmlns=\"" + MainNs + "\"><xf numFmtId=\"4\"/><xf numFmtId=\"9\"/></cellXfs>").Read("cellXfs"))
            {
                List<int> ids = new List<int>();
                while (xfs.ReaderLocalName == "xf")
                {
                    ids.Add(xfs.GetInteger("numFmtId"));
                    xfs.Read("xf").Dispose();
                }
                Assert.Equal(new[] { 4, 9 }, ids);
            }
        }

        [Fact]
        public void SheetView_WithoutTabSelected_IsRead()
        {
            SheetView view = new SheetView(null);
            ((IOfficeXmlSerializable)view).ReadXml(Reader("<sheetView xmlns=\"" + MainNs + "\" workbookViewId=\"0\"/>"));
            Assert.False(view.TabSelected);
        }

        [Fact]
        public void SheetView_NewIsSavedWithOutlineSymbolsShown_ReadZoomIsTheNormalZoom()
        {
            StringWriter text = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(text))
                ((IOfficeXmlSerializable)new SheetView(null)).WriteXml(new WriteContext(new XmlNamespace(null, MainNs, false), writer, null));
            Assert.DoesNotContain("showOutlineSymbols", text.ToString());

            SheetView view = new SheetView(null);
            ((IOfficeXmlSerializable)view).ReadXml(Reader("<sheetView xmlns=\"" + MainNs + "\" zoomScale=\"150\" workbookViewId=\"0\"/>"));
            Assert.Equal(150, view.ZoomScaleNormal);
        }

        [Fact]
        public void SheetView_WithoutShowFormulas_ShowsValues_AndIsSavedSo()
        {
            SheetView view = new SheetView(null);
            ((IOfficeXmlSerializable)view).ReadXml(Reader("<sheetView xmlns=\"" + MainNs + "\" workbookViewId=\"0\"/>"));
            Assert.False(view.FormulasVisible);
            StringWriter text = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(text))
                ((IOfficeXmlSerializable)new SheetView(null)).WriteXml(new WriteContext(new XmlNamespace(null, MainNs, false), writer, null));
            Assert.DoesNotContain("showFormulas", text.ToString());
        }

        [Fact]
        public void CustomSheetView_ReadThenWritten_KeepsItsScaleFlagsStateAndView()
        {
            CustomSheetView view = new CustomSheetView();
            ((IOfficeXmlSerializable)view).ReadXml(Reader("<customSheetView xmlns=\"" + MainNs + "\" guid=\"{00000000-0000-0000-0000-000000000001}\" scale=\"80\" showGridLines=\"0\" state=\"hidden\" view=\"pageLayout\"/>"));
            StringWriter text = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(text))
                ((IOfficeXmlSerializable)view).WriteXml(new WriteContext(new XmlNamespace(null, MainNs, false), writer, null));
            Assert.Contains("scale=\"80\"", text.ToString());
            Assert.Contains("showGridLines=\"0\"", text.ToString());
            Assert.Contains("state=\"hidden\"", text.ToString());
            Assert.Contains("view=\"pageLayout\"", text.ToString());
            Assert.DoesNotContain("colorId", text.ToString());
        }

        [Fact]
        public void MultiWorksheetRange_IsLabelledWithItsSheetsAndRange()
        {
            // A workbook's constructor needs PresentationCore; the sheets need only its name prefix.
            Workbook book = (Workbook)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Workbook));
            List<Worksheet> sheets = new List<Worksheet> { new Worksheet(book, "Jan"), new Worksheet(book, "Feb") };
            Expressions.RangeReferenceInfo range = new Expressions.RangeReferenceInfo(new List<Expressions.ReferenceToken> { new Parsing.CellReferenceToken(0, false, 0, false), new Parsing.CellReferenceToken(1, false, 1, false) });
            Assert.Equal("Jan:Feb!A1:B2", new Expressions.MultiWorksheetRangeReference(sheets, range).Label);
        }

        [Fact]
        public void SumAndMax_OverARangeAndACell_TakeTheirNumbersAndSkipTheirText()
        {
            object[] range = { new ValueCell(1.0), new ValueCell("x"), new ValueCell(2.0) };
            Assert.Equal(7.0, new Probe("Sum", typeof(MathFunctions)).Call(range, new ValueCell(4.0)));
            Assert.Equal(4.0, new Probe("Max", typeof(StatisticalFunctions)).Call(range, new ValueCell(4.0)));
        }

        [Fact]
        public void Median_OverARangeHoldingTrue_TakesOnlyItsNumbers()
        {
            Assert.Equal(2.0, new Probe("Median", typeof(StatisticalFunctions)).Call(new ColumnRange(1.0, true, 3.0)));
        }

        [Fact]
        public void ImSum_OfTextThatIsNoComplexNumber_GivesTheConversionError()
        {
            Assert.Equal(Errors.NumError, new Probe("ImSum", typeof(AnalysisToolPak.EngineeringFunctions)).Call("abc"));
        }

        [Fact]
        public void Match_DescendingFindsTheSmallestValueNotBelow_AscendingWithNoneBelowIsNa()
        {
            Assert.Equal(2, LookupFunctions.Match(7.0, new ColumnRange(10.0, 8.0, 6.0, 4.0), -1));
            Assert.Equal(Errors.NaError, LookupFunctions.Match(1.0, new ColumnRange(4.0, 6.0, 8.0), 1));
        }

        [Fact]
        public void FunctionsOnCells_IfTakesACellsNumber_DateTakesNumbersForItsIntegers()
        {
            Assert.Equal("yes", new Probe("If", typeof(LogicalFunctions)).Call(new ValueCell(1.0), "yes", "no"));
            Assert.Equal(new System.DateTime(2024, 1, 31), new Probe("Date", typeof(DateFunctions)).Call(2024.0, 1.0, 31.0));
        }

        [Fact]
        public void PercentFormula_Transposed_KeepsItsPercent()
        {
            Expressions.Expression fifty = new Expressions.PercentExpression(new Expressions.DoubleConstantExpression("50", 50)).Transposed(null);
            Assert.Equal(0.5, fifty.GetValue(null));
        }

        [Fact]
        public void InlineString_IsWrittenBackWithItsText()
        {
            RichTextParagraph paragraph = Reader("<is xmlns=\"" + MainNs + "\"><t>plain</t></is>").ReadElementAs<RichTextParagraph>("is");
            StringWriter text = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(text))
                new WriteContext(new XmlNamespace(null, MainNs, false), writer, null).WriteElementAs(paragraph, "si");
            Assert.Contains("<t>plain</t>", text.ToString());
        }
    }
}
