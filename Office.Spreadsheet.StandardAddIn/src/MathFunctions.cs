namespace Office.Spreadsheet.StandardAddIn {
    using Office.Spreadsheet.Extensibility;

    /// <summary>
    /// Math functions of the standard add-in. Arguments are taken as for AVERAGE: text and
    /// booleans in references are skipped, booleans given directly count as 1 or 0.
    /// </summary>
    [AddInFunctions]
    public static class MathFunctions {
        public static double Sum([IgnoreStrings(ReferenceOption.ReferenceOnly), IgnoreBooleans(ReferenceOption.ReferenceOnly), TreatStringsAsError, TreatBooleansAsDouble, IgnoreNulls]params double[] number) {
            double result = 0;
            foreach (double d in number)
                result += d;
            return result;
        }

        /// <summary>
        /// Without any number the product is 0, not 1.
        /// </summary>
        public static double Product([IgnoreStrings(ReferenceOption.ReferenceOnly), IgnoreBooleans(ReferenceOption.ReferenceOnly), TreatStringsAsError, TreatBooleansAsDouble, IgnoreNulls]params double[] number) {
            if (number.Length == 0)
                return 0;
            double result = 1;
            foreach (double d in number)
                result *= d;
            return result;
        }
    }
}
