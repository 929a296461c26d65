using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Office.Spreadsheet.Parsing;
using Xunit;

namespace Office.Spreadsheet.Tests
{
    /// <summary>
    /// Cell addresses, A1 and R1C1 labels and formula text cut into tokens. (Worksheets and
    /// workbooks need WPF's fonts and colours, which Mono lacks, so they are not built here.)
    /// </summary>
    public class SpreadsheetAddressTests
    {
        [Theory]
        [InlineData(0, 0, "A1")]
        [InlineData(9, 26, "AA10")]
        [InlineData(1048575, 16383, "XFD1048576")]
        public void CellAddress_Label_IsColumnLettersThenOneBasedRow(int row, int column, string label)
        {
            Assert.Equal(label, new CellAddress(row, column).Label);
        }

        [Fact]
        public void CellAddress_NeighborsAndOffsets_StayOnTheSheet()
        {
            CellAddress b2 = new CellAddress(1, 1);

            Assert.Equal(new CellAddress(0, 1), b2.GetNeighbor(NavigationDirection.Up));
            Assert.Equal(new CellAddress(0, 0), new CellAddress(0, 0).GetNeighbor(NavigationDirection.Left));
            Assert.Equal(new CellAddress(4, 3), b2 + new CellRelativeAddress(3, 2));
            Assert.Equal(new CellRelativeAddress(3, 2), new CellAddress(4, 3) - b2);
        }

        [Fact]
        public void A1_ParsesLabelsAndLocks()
        {
            CellNamingConvention a1 = CellNamingConventions.A1NamingConvention;
            CellAddress address;

            Assert.True(a1.TryParse("b3", out address));
            Assert.Equal(new CellAddress(2, 1), address);
            Assert.False(a1.TryParse("A0", out address));
            Assert.False(a1.TryParse("XFE1", out address));

            CellReferenceToken token = a1.ParseCellReference("$C$3");
            Assert.Equal(2, token.Row);
            Assert.Equal(2, token.Column);
            Assert.True(token.LockRow && token.LockColumn);
            Assert.Equal("$C$3", a1.GetText(token));
            Assert.Equal("C3", a1.GetText(new CellReferenceToken(2, false, 2, false)));
            Assert.Null(a1.ParseCellReference("C"));
        }

        [Fact]
        public void A1_LowerCaseColumnI_IsReadUnderTurkishCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            try
            {
                CellAddress address;
                Assert.True(CellNamingConventions.A1NamingConvention.TryParse("i3", out address));
                Assert.Equal(new CellAddress(2, 8), address);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void R1C1_ParsesAbsoluteReference()
        {
            CellReferenceToken token = CellNamingConventions.R1C1NamingConvention.ParseCellReference("R3C2");

            Assert.Equal(2, token.Row);
            Assert.Equal(1, token.Column);
        }

        [Fact]
        public void Lexer_CutsFormulaIntoTokens()
        {
            Lexer lexer = new Lexer();
            lexer.SetText("SUM(A1:B2)*2.5 & \"a\"\"b\" <> #DIV/0!");
            List<Token> tokens = new List<Token>();
            for (Token t = lexer.NextToken(); t != null; t = lexer.NextToken())
                tokens.Add(t);

            Assert.Equal(new[] {
                TokenId.Identifier, TokenId.LeftParenthesis, TokenId.Identifier, TokenId.Colon,
                TokenId.Identifier, TokenId.RightParenthesis, TokenId.Multiply, TokenId.Numeric,
                TokenId.Concatenate, TokenId.ExplicitString, TokenId.NotEqual, TokenId.Error }, tokens.Select(t => t.Type).ToArray());
            Assert.Equal("SUM", ((Identifier)tokens[0]).Value);
            Assert.Equal(2.5, ((Numeric)tokens[7]).Value);
            Assert.Equal("a\"b", ((ExplicitString)tokens[9]).Value);
            Assert.True(tokens[8].AfterSpace);
        }

        [Fact]
        public void TypedText_NumbersAndPercentText()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                double d;
                Assert.True(DoubleUtil.TryParsePossible(" 1,000.5", out d));
                Assert.Equal(1000.5, d);
                Assert.True(DoubleUtil.TryParsePossible("1.5E3", out d));
                Assert.Equal(1500, d);
                Assert.False(DoubleUtil.TryParsePossible("NaN", out d));
                Assert.False(DoubleUtil.TryParsePossible("12%", out d));
                Assert.Equal("7%", new PercentValue(0.07, null).ToString());
                Assert.Equal("12.5%", new PercentValue(0.125, null).ToString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
