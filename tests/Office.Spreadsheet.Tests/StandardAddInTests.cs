using System;
using System.Reflection;
using Office.Spreadsheet.StandardAddIn;
using Xunit;

namespace Office.Spreadsheet.Tests
{
    /// <summary>
    /// Worksheet functions of the standard add-in, called as the formula engine calls them.
    /// </summary>
    public class StandardAddInTests
    {
        [Fact]
        public void NormSDistAndNormSInv_GiveTheKnownQuantile()
        {
            Assert.Equal(0.9750021, (double)StatisticalFunctions.NormSDist(1.96), 6);
            Assert.Equal(0.0249979, (double)StatisticalFunctions.NormSDist(-1.96), 6);
            Assert.Equal(1.959964, (double)StatisticalFunctions.NormSInv(0.975), 5);
        }

        [Fact]
        public void LogNormDistAndLogInv_TakeTheStandardDeviationOfLnX()
        {
            Assert.Equal(0.0390836, (double)StatisticalFunctions.LogNormDist(4, 3.5, 1.2), 6);
            Assert.Equal(4, (double)StatisticalFunctions.LogInv(0.0390835557, 3.5, 1.2), 4);
        }

        [Fact]
        public void BetaDistAndBetaInv_WorkOnTheScaledInterval()
        {
            Assert.Equal(0.6854706, (double)StatisticalFunctions.BetaDist(2, 8, 10, 1, 3), 6);
            Assert.Equal(2, (double)StatisticalFunctions.BetaInv(0.6854706, 8, 10, 1, 3), 5);
        }

        [Fact]
        public void BetaInv_RejectsTheEndProbabilities()
        {
            Assert.Equal(Errors.NumError, StatisticalFunctions.BetaInv(0, 8, 10, 1, 3));
            Assert.Equal(Errors.NumError, StatisticalFunctions.BetaInv(1, 8, 10, 1, 3));
        }

        [Fact]
        public void FDistAndFInv_UseTheUpperTail()
        {
            Assert.Equal(0.01, (double)StatisticalFunctions.FDist(15.2068649, 6, 4), 7);
            Assert.Equal(15.2068649, (double)StatisticalFunctions.FInv(0.01, 6, 4), 4);
            Assert.Equal(Errors.NumError, StatisticalFunctions.FDist(1, 0.5, 4));
        }

        [Fact]
        public void Rate_OfALoanRepaidInEqualPayments_IsItsPeriodRate()
        {
            MethodInfo rate = typeof(LoanFunctions).GetMethod("Rate", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(0.0151308, (double)rate.Invoke(null, new object[] { 24.0, -100.0, 2000.0, 0.0, PaymentType.EndOfPeriod, 0.1 }), 6);
            Assert.Equal(0.0151308, (double)rate.Invoke(null, new object[] { 24.0, -100.0, 2000.0, 0.0, PaymentType.EndOfPeriod, 0.01 }), 6);
        }

        [Fact]
        public void Days360_UsMethodKeepsA31stAfterAnEarlyStart_EuropeanCutsIt()
        {
            Assert.Equal(360, DateFunctions.Days360(new DateTime(2011, 1, 1), new DateTime(2011, 12, 31), false));
            Assert.Equal(330, DateFunctions.Days360(new DateTime(2011, 1, 30), new DateTime(2011, 12, 31), false));
            Assert.Equal(1, DateFunctions.Days360(new DateTime(2011, 1, 30), new DateTime(2011, 2, 1), false));
            Assert.Equal(359, DateFunctions.Days360(new DateTime(2011, 1, 1), new DateTime(2011, 12, 31), true));
        }

        [Fact]
        public void Substitute_OfEmptyText_ReturnsTheTextUnchanged()
        {
            var call = System.Threading.Tasks.Task.Run(() => TextFunctions.Substitute("abc", "", "x", 1));
            Assert.True(call.Wait(10000));
            Assert.Equal("abc", call.Result);
            Assert.Equal("abc", TextFunctions.Substitute("abc", "", "x", -1));
        }

        [Fact]
        public void T_OfANumberOrABoolean_IsEmptyText()
        {
            Assert.Equal("", TextFunctions.T(5.0));
            Assert.Equal("", TextFunctions.T(true));
            Assert.Equal("ab", TextFunctions.T("ab"));
        }

        [Fact]
        public void Clean_DropsControlCharactersAndKeepsSymbols()
        {
            Assert.Equal("Price: $5+1", TextFunctions.Clean("Price:\t $5+1\n"));
        }

        [Fact]
        public void IsNaAndIsErr_TellNaFromOtherErrors()
        {
            Assert.True(InformationFunctions.IsNa(Errors.NaError));
            Assert.False(InformationFunctions.IsErr(Errors.NaError));
            Assert.True(InformationFunctions.IsErr(Errors.ValueError));
            Assert.False(InformationFunctions.IsNa(Errors.ValueError));
        }
    }
}
