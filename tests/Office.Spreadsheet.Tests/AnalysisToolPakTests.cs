using Office.Spreadsheet.AnalysisToolPak;
using Office.Spreadsheet.StandardAddIn;
using Xunit;

namespace Office.Spreadsheet.Tests
{
    /// <summary>
    /// Worksheet functions of the analysis add-in, some of which run on the standard add-in's code.
    /// </summary>
    public class AnalysisToolPakTests
    {
        [Fact]
        public void Convert_ChangesUnitsOfOneDimensionOnly()
        {
            Assert.Equal(20, (double)EngineeringFunctions.Convert(68, "F", "C"), 9);
            Assert.Equal(5280, (double)EngineeringFunctions.Convert(1, "mi", "ft"), 9);
            Assert.Equal(Errors.NaError, EngineeringFunctions.Convert(1, "mi", "nonsense"));
        }

        [Fact]
        public void Pmt_PaysOffTheLoanAtEndOrStartOfPeriod()
        {
            Assert.Equal(-1037.032, FinancialFunctions.Pmt(0.08 / 12, 10, 10000, 0, PaymentType.EndOfPeriod), 3);
            Assert.Equal(-1030.164, FinancialFunctions.Pmt(0.08 / 12, 10, 10000, 0, PaymentType.StartOfPeriod), 3);
        }

        [Fact]
        public void PPmt_IsThePrincipalPartOfThePayment()
        {
            Assert.Equal(-75.62, (double)FinancialFunctions.PPmt(0.1 / 12, 1, 24, 2000, 0, PaymentType.EndOfPeriod), 2);
        }

        [Fact]
        public void PPmt_AtStartOfPeriod_TheFirstPaymentIsAllPrincipal()
        {
            Assert.Equal(-91.53, (double)FinancialFunctions.PPmt(0.1 / 12, 1, 24, 2000, 0, PaymentType.StartOfPeriod), 2);
            Assert.Equal(-75.62, (double)FinancialFunctions.PPmt(0.1 / 12, 2, 24, 2000, 0, PaymentType.StartOfPeriod), 2);
        }

        [Fact]
        public void CoupNum_SettlementBeforeAClampedCouponDay_CountsThatCoupon()
        {
            Assert.Equal(2, FinancialFunctions.COUPNUM(new System.DateTime(2024, 2, 28), new System.DateTime(2024, 8, 30), Frequency.SemiAnnual, DateBasisType.Nasd30360));
        }

        [Fact]
        public void YearFrac_ActualActualOverSeveralYears_UsesTheAverageYear()
        {
            Assert.Equal(3.496235, AnalysisToolPak.DateFunctions.YearFrac(new System.DateTime(2000, 1, 1), new System.DateTime(2003, 7, 1), DateBasisType.ActualActual), 6);
        }

        [Fact]
        public void YearFrac_European360_CountsThe31stAs30()
        {
            Assert.Equal(60 / 360d, AnalysisToolPak.DateFunctions.YearFrac(new System.DateTime(2024, 1, 31), new System.DateTime(2024, 3, 30), DateBasisType.European360), 9);
        }

        [Fact]
        public void BesselJ_OfOrderZeroAtZero_IsOne()
        {
            Assert.Equal(1, (double)EngineeringFunctions.BesselJ(0, 0), 6);
        }

        [Fact]
        public void Erf_UsesTheStandardAddInErrorFunction()
        {
            Assert.Equal(0.7079289, (double)EngineeringFunctions.Erf(0.745, double.NaN), 6);
            Assert.Equal(1 - 0.7079289, (double)EngineeringFunctions.ErfC(0.745), 6);
        }
    }
}
