/*
 * Provides complex elementary functions built on the Complex type's rectangular parts (X, Y) and
 * polar parts (Module, Theta), and every result keeps the input's suffix. The logarithms return
 * the log of the modulus as the real part and the angle as the imaginary part. Exp, Sqrt and Pow
 * build their result in polar form; Sqrt, for example, takes the root of the modulus and halves
 * the angle.
 */
using System;

namespace Office.Spreadsheet.AnalysisToolPak
{
    public static class ComplexMath
    {
        public static Complex Log(Complex z)
        {
            return new Complex(Math.Log(z.Module), z.Theta, z.Suffix);
        }
        public static Complex Cosine(Complex z)
        {
            return new Complex(
                Math.Cos(z.X) * Math.Cosh(z.Y),
                -Math.Sin(z.X) * Math.Sinh(z.Y),
                z.Suffix
                );
        }
        public static Complex Sin(Complex z)
        {
            return new Complex(
                Math.Sin(z.X) * Math.Cosh(z.Y),
                Math.Cos(z.X) * Math.Sinh(z.Y),
                z.Suffix
                );
        }
        public static Complex Exp(Complex z)
        {
            // e^(x+iy) has modulus e^x and angle y, so FromPolar needs no further trigonometry
            // here.
            return Complex.FromPolar(Math.Exp(z.X), z.Y, z.Suffix);
        }
        public static Complex Sqrt(Complex z)
        {
            return Complex.FromPolar(Math.Sqrt(z.Module), z.Theta / 2, z.Suffix);
        }
        public static Complex Pow(Complex z, double number)
        {
            return Complex.FromPolar(Math.Pow(z.Module, number), z.Theta * number, z.Suffix);
        }
        public static Complex LogBase(Complex z, double newBase)
        {
            // Both parts of the natural log are divided by ln(newBase): the real part through
            // Math.Log's base overload, the angle explicitly.
            return new Complex(Math.Log(z.Module, newBase), z.Theta / Math.Log(newBase), z.Suffix);
        }
    }
}
