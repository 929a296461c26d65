/*
 * IsEven and IsOdd floor the number to an int and test its remainder by 2, so 2.7 counts as even,
 * and −1.5 floors to −2, which is also even.
 */
using System;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.AnalysisToolPak
{
    [AddInFunctions]
    public class InformationFunctions
    {
        public static bool IsEven([AllowStringToDoubleConversion]double number)
        {
            int x = (int)Math.Floor(number);
            return (x % 2) == 0;
        }

        public static bool IsOdd([AllowStringToDoubleConversion]double number)
        {
            int x = (int)Math.Floor(number);
            return (x % 2) != 0;
        }
    }
}
