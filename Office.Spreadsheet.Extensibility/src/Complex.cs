/*
 * Immutable complex number with a real part, an imaginary part and a suffix character used when
 * printing it. The arithmetic operators build new values from the X/Y parts and always keep the
 * left operand's suffix. Two kinds of equality exist: == and != compare only the two parts, while
 * Equals and GetHashCode also include the suffix. Parsing is handed to ComplexParser.
 */
using System;

namespace Office.Spreadsheet {
	[CLSCompliant(true)]
	public struct Complex {
		readonly double _img;
		readonly double _real;
		/// <summary>
		/// Only affects ToString output and Equals; arithmetic and == ignore it.
		/// </summary>
		readonly char _suffix;

		public Complex(double real, double imaginary) : this(real, imaginary, 'i') {
		}
		public Complex(double real, double imaginary, char suffix) {
			this._real = real;
			this._img = imaginary;
			this._suffix = suffix;
		}

		public double Real {
			get {
				return _real;
			}
		}
		public double X {
			get {
				return Real;
			}
		}
		public double Y {
			get {
				return Imaginary;
			}
		}
		public double Imaginary {
			get {
				return _img;
			}
		}

		public char Suffix {
			get {
				return _suffix;
			}
		}

		public double Module {
			get {
				return Math.Sqrt(_real * _real + Imaginary * Imaginary);
			}
		}
		public double Theta {
			get {
				// Atan2 returns an angle from -π to π, so (-1, 0) gives π.
				return Math.Atan2(Imaginary, Real);
			}
		}

		public static bool TryParse(string value, out Complex complex) {
			ComplexParser cp = new ComplexParser();
			return cp.TryParse(value, out complex);
		}

		public static Complex FromPolar(double mod, double angle, char suffix) {
			return new Complex(mod * Math.Cos(angle), mod * Math.Sin(angle), suffix);
		}

		public static Complex operator +(Complex z1, Complex z2) {
			return new Complex(z1.X + z2.X, z1.Y + z2.Y, z1.Suffix);
		}

		/// <summary>
		/// Ignores Suffix, so 1+2i == 1+2j is true even though Equals returns false for that pair.
		/// </summary>
		public static bool operator ==(Complex z1, Complex z2) {
			return z1.X == z2.X && z1.Y == z2.Y;
		}

		public static bool operator !=(Complex z1, Complex z2) {
			return z1.X != z2.X || z1.Y != z2.Y;
		}

		public static Complex operator -(Complex z1, Complex z2) {
			return new Complex(z1.X - z2.X, z1.Y - z2.Y, z1.Suffix);
		}
		/// <summary>
		/// Multiplies by the conjugate of z2 over |z2|²; (1+2i)/(3+4i) gives denominator 25 and
		/// (11/25, 2/25) = 0.44+0.08i. A zero divisor gives 0/0, so both parts are NaN.
		/// </summary>
		public static Complex operator /(Complex z1, Complex z2) {
			double x = z1.X;
			double y = z1.Y;
			double d = z2.X;
			double d2 = z2.Y;
			return new Complex((x * d + y * d2) / (d * d + d2 * d2), (y * d - x * d2) / (d * d + d2 * d2), z1.Suffix);
		}
		public static Complex operator *(Complex z1, Complex z2) {
			return new Complex(z1.X * z2.X - z1.Y * z2.Y, z1.Y * z2.X + z1.X * z2.Y, z1.Suffix);
		}
		public Complex Conjugate() {
			return new Complex(Real, -Imaginary, Suffix);
		}
		public override string ToString() {
			// A zero imaginary part prints as a plain number with no suffix.
			if(Imaginary == 0) {
				return Real.ToString();
			}
			if(Real == 0) {
				return Imaginary.ToString() + Suffix;
			}
			if(Imaginary >= 0) {
				return String.Format("{0}+{1}" + _suffix, Real, Imaginary);
			}
			// A negative imaginary part brings its own minus sign, so (3, -4) prints as "3-4i".
			return String.Format("{0}{1}" + _suffix, Real, Imaginary);
		}

		bool Equals(Complex complex) {
			if(_real != complex._real)
				return false;
			if(_img != complex._img)
				return false;
			if(_suffix != complex._suffix)
				return false;
			return true;
		}

		public override bool Equals(object obj) {
			if(!(obj is Complex))
				return false;
			return Equals((Complex)obj);
		}

		public override int GetHashCode() {
			unchecked {
				int hashCode = _real.GetHashCode();
				hashCode = (29 * hashCode) + _img.GetHashCode();
				hashCode = (29 * hashCode) + _suffix.GetHashCode();
				return hashCode;
			}
		}
	}

}
