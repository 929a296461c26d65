/*
 * Exposes spreadsheet engineering functions as static add-in methods, each returning object so it
 * can hand back a number, a Complex or an Errors value. Base conversions parse text with one Base
 * instance and format it with another. Convert resolves both unit names through Units, and the
 * Bessel and error functions delegate to Bessel and Statistician. The complex functions use
 * Complex operators and ComplexMath. Any function that combines two complex numbers first calls
 * DifferentSuffix, which rejects mixing the "i" and "j" forms.
 */
using System;
using Office.Spreadsheet.Extensibility;
using Office;
using Office.Spreadsheet.StandardAddIn.Statistics;

namespace Office.Spreadsheet.AnalysisToolPak
{
    [AddInFunctions]
	public static class EngineeringFunctions
    {
        public static object BesselJ(double x, int n)
        {
            return Bessel.BesselJ(x, n);
        }
        public static object BesselY(double x, int n)
        {
            return Bessel.BesselY(x, n);
        }
        public static object Bin2Dec(string number, [Optional(0.0)] double places)
        {
            return Base.Base2.Parse(number);
        }
        public static object Bin2Hex(string number, [Optional(0.0)] double places)
        {
            // Cross-base conversions go through a double: the source text is parsed, then GetValue
            // renders that value in the target base with the places argument.
            return Base.Base16.GetValue(Base.Base2.Parse(number), places);
        }
        public static object Bin2Oct(string number, [Optional(0.0)] double places)
        {
            return Base.Base8.GetValue(Base.Base2.Parse(number), places);
        }
        /// <summary>
        /// Unknown unit names give #N/A here, while known but unrelated units are left to
        /// ConvertTo. For example, 1 "ft" to "m" returns 1·0.3048/1 = 0.3048.
        /// </summary>
        public static object Convert([TreatNullsAsZero] double number, string from_unit, string to_unit)
        {
            UnitBase fromUnit = Units.GetUnit(from_unit);
            UnitBase toUnit = Units.GetUnit(to_unit);
            if (fromUnit == null || toUnit == null)
                return Errors.NaError;
            return fromUnit.ConvertTo(number, toUnit);
        }
        public static object Dec2Bin([TreatNullsAsZero] double number, [Optional(0.0)] double places)
        {
            return Base.Base2.GetValue(number, places);
        }
        public static object Dec2Hex([TreatNullsAsZero] double number, [Optional(0.0)] double places)
        {
            return Base.Base16.GetValue(number, places);
        }
        public static object Dec2Oct([TreatNullsAsZero] double number, [Optional(0.0)] double places)
        {
            return Base.Base8.GetValue(number, places);
        }
        public static object Delta([TreatNullsAsZero] double number1, [Optional(0.0)] double number2)
        {
            // Compares by exact double equality and returns integer 1 or 0; with number2
            // defaulting to 0, Delta(0) is 1.
            return number1 == number2 ? 1 : 0;
        }
        public static object Erf(double lower_limit, [Optional(Double.NaN)] double upper_limit)
        {
            double lowerLimit, upperLimit;
            // NaN marks an omitted upper limit, so with one argument the integral runs from 0 to
            // lower_limit: Erf(1) is ErrorFunction(1) − ErrorFunction(0).
            if (Double.IsNaN(upper_limit))
            {
                lowerLimit = 0;
                upperLimit = lower_limit;
            }
            else
            {
                lowerLimit = lower_limit;
                upperLimit = upper_limit;
            }
            // A negative bound in either position gives #NUM!.
            if (lowerLimit < 0 || upperLimit < 0)
                return Errors.NumError;
            return Statistician.ErrorFunction(upperLimit) - Statistician.ErrorFunction(lowerLimit);
        }
        public static object ErfC(double x)
        {
            // Only non-negative x is accepted, and the complement is computed as 1 −
            // ErrorFunction(x).
            if (x < 0)
                return Errors.NumError;
            return 1 - Statistician.ErrorFunction(x);
        }
        public static object GeStep(double number, [Optional(0.0)] double step)
        {
            // Returns 1 when number is at least step and 0 otherwise, so GeStep(0) is 1.
            return number >= step ? 1 : 0;
        }
        public static object Hex2Bin(string number, [Optional(0.0)] double places)
        {
            double n = Base.Base16.Parse(number);
            return Base.Base2.GetValue(n, places);
        }
        public static object Hex2Dec(string number, [Optional(0.0)] double places)
        {
            return Base.Base16.Parse(number);
        }
        public static object Hex2Oct(string number, [Optional(0.0)] double places)
        {
            return Base.Base8.GetValue(Base.Base16.Parse(number), places);
        }
        public static object ImAbs(Complex inumber)
        {
            return inumber.Module;
        }
        public static object Imaginary(Complex inumber)
        {
            return inumber.Imaginary;
        }
        public static object ImArgument(Complex inumber)
        {
            return inumber.Theta;
        }
        public static object ImCos(Complex inumber)
        {
            return ComplexMath.Cosine(inumber);
        }
        public static object ImDiv(Complex inumber1, Complex inumber2)
        {
            if (DifferentSuffix(inumber1, inumber2))
                return Errors.NumError;
            // A divisor with modulus 0 gives #NUM! before any division happens.
            if (inumber2.Module == 0)
                return Errors.NumError;
            return inumber1 / inumber2;
        }
        public static object ImExp(Complex inumber)
        {
            return ComplexMath.Exp(inumber);
        }
        public static object ImLog10(Complex inumber)
        {
            return ComplexMath.LogBase(inumber, 10);
        }
        public static object ImLog2(Complex inumber)
        {
            return ComplexMath.LogBase(inumber, 2);
        }
        public static object ImPower(Complex inumber, double number)
        {
            return ComplexMath.Pow(inumber, number);
        }
        public static object ImProduct(Complex inumber1, Complex inumber2)
        {
            if (DifferentSuffix(inumber1, inumber2))
                return Errors.NumError;
            return inumber1 * inumber2;
        }
        private static bool DifferentSuffix(Complex z1, Complex z2)
        {
            // A mismatch counts only when both numbers have a non-zero imaginary part, so a pure
            // real such as 5 combines with either "i" or "j".
            return (z1.Suffix != z2.Suffix && z1.Imaginary != 0 && z2.Imaginary != 0);
        }
        public static object ImReal(Complex inumber)
        {
            return inumber.Real;
        }
        public static object ImSin(Complex inumber)
        {
            return ComplexMath.Sin(inumber);
        }
        public static object ImSqrt(Complex inumber)
        {
            return ComplexMath.Sqrt(inumber);
        }
        public static object ImSub(Complex inumber1, Complex inumber2)
        {
            if (DifferentSuffix(inumber1, inumber2))
                return Errors.NumError;
            return inumber1 - inumber2;
        }
        public static object ImSum(params Complex[] inumbers)
        {
            // The first argument seeds the running total, and each later one is checked against
            // the total so far before being added; with no arguments the default Complex is
            // returned.
            bool first = true;
            Complex result = new Complex();
            foreach (Complex z in inumbers)
                if (first)
                {
                    result = z;
                    first = false;
                }
                else
                {
                    if (DifferentSuffix(result, z))
                        return Errors.NumError;
                    result = result + z;
                }
            return result;
        }
        public static object Oct2Bin(string number, [Optional(0.0)] double places)
        {
            return Base.Base2.GetValue(Base.Base8.Parse(number), places);
        }
        public static object Oct2Dec(string number, [Optional(0.0)] double places)
        {
            return Base.Base8.Parse(number);
        }
        public static object Oct2Hex(string number, [Optional(0.0)] double places)
        {
            return Base.Base16.GetValue(Base.Base8.Parse(number), places);
        }
        public static object Complex(double real_num, double i_num, [Optional("i")] string suffix)
        {
            // Only "i" and "j" are accepted, case-sensitively, and the suffix is stored as its
            // single character.
            switch (suffix)
            {
                case "i":
                case "j":
                    break;
                default:
                    return Errors.ValueError;
            }
            return new Complex(real_num, i_num, suffix[0]);
        }
        public static object ImLn(Complex inumber)
        {
            return ComplexMath.Log(inumber);
        }
        public static object ImConjugate(Complex inumber)
        {
            return inumber.Conjugate();
        }
    }
}
