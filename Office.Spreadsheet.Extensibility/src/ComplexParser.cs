/*
 * Parses complex-number text such as "3+4i", "-2.5j" or "7" into a Complex. TryParse first reduces
 * the input to digits, signs, dots and the letters e, i and j, dropping commas and every other
 * character. It then walks the reduced text with the cursor held in the text and position fields,
 * which GetSign, GetNumber, CurrentChar and HasNoMoreData read and advance. Any exception during
 * the walk is caught and reported as false with a default Complex.
 */
namespace Office.Spreadsheet
{
    using System.Globalization;
    using System.Text;
    using System;

    class ComplexParser
    {
        private string text;
        private int position;

        public bool TryParse( string text, out Complex result )
        {
            try
            {
                var sb = new StringBuilder();
                foreach ( var ch in text )
                {
                    switch ( ch )
                    {
                        case '+':
                        case '-':
                        case 'e':
                        case 'i':
                        case 'j':
                        case '.':
                            sb.Append( ch );
                            break;

                        case ',':
                            break;
                        
                        default:
                            if ( char.IsNumber( ch ) )
                                sb.Append( ch );
                            break;
                    }
                }

                // Resetting position here matters because the instance keeps its cursor from the
                // previous call.
                this.text = sb.ToString();
                this.position = 0;
                // GetSign returns a sign factor of +1 or -1 and consumes the sign if present.
                double sign = GetSign();
                double first = GetNumber();
                char imag = CurrentChar();
                switch ( imag )
                {
                    case 'i':
                    case 'j':
                        // A bare suffix has no digits, so GetNumber gives NaN and the coefficient
                        // becomes 1: "-j" yields an imaginary part of -1.
                        if ( double.IsNaN( first ) )
                            first = 1.0;
                        first = sign * first;
                        result = new Complex( 0.0, first, imag );
                        return HasNoMoreData();

                    // CurrentChar returns '\0' once the cursor passes the end, so this case is a
                    // real number with no suffix.
                    case '\x0000':
                        first = sign * first;
                        result = new Complex( first, 0.0, 'i' );
                        return HasNoMoreData();
                    // Any other character is taken as the sign of an imaginary term; tracing
                    // "3+4i" gives a real part of 3, GetSign consumes '+', GetNumber reads 4 and
                    // the cursor rests on 'i'.
                    default:
                        first *= sign;
                        sign = GetSign();
                        double imaginary = GetNumber();
                        if ( double.IsNaN( imaginary ) )
                            imaginary = 1.0;
                        imaginary = sign * imaginary;
                        switch ( CurrentChar() )
                        {
                            case 'i':
                                result = new Complex( first, imaginary, 'i' );
                                return HasNoMoreData();

                            case 'j':
                                result = new Complex( first, imaginary, 'j' );
                                return HasNoMoreData();
                        }
                        // A second term whose suffix is neither i nor j falls through to the false
                        // result.
                        break;
                }
            }
            catch ( Exception )
            {
            }
            result = new Complex();
            return false;
        }

        /// <summary>
        /// The suffix letter is never consumed, so success means the cursor sits on the last
        /// character or past the end; for "3+4i" position 3 meets Length - 1 = 3.
        /// </summary>
        private bool HasNoMoreData()
        {
            return position >= text.Length - 1;
        }

        private int GetSign()
        {
            // Indexes the text directly rather than through CurrentChar, so an empty input throws
            // here and TryParse returns false.
            switch ( text[position] )
            {
                case '+':
                    position++;
                    return 1;
                case ',':
                    return 1;
                case '-':
                    position++;
                    return -1;
                default:
                    return 1;
            }
        }

        private double GetNumber()
        {
            var sb = new StringBuilder();
            // Collects a run of digits and dots; the '\0' that CurrentChar returns at the end
            // stops the loop.
            while ( char.IsNumber( CurrentChar() ) || CurrentChar() == '.' )
            {
                sb.Append( CurrentChar() );
                position++;
            }
            if ( sb.Length == 0 )
                return double.NaN;
            // The invariant culture makes '.' the decimal separator; a run like "1.2.3" makes
            // double.Parse throw, which TryParse turns into false.
            return double.Parse( sb.ToString(), CultureInfo.InvariantCulture );
        }

        private char CurrentChar()
        {
            if ( position < text.Length )
                return text[position];
            return '\x0000';
        }
    }
}
