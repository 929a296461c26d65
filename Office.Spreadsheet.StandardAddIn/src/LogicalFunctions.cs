/*
 * Spreadsheet logical functions. The class carries AddInFunctions and the null and double
 * conversion attributes, and If, And and Or repeat the double conversion attribute on their
 * boolean parameters.
 */
namespace Office.Spreadsheet.StandardAddIn {
    using Office.Spreadsheet.Extensibility;

    [AddInFunctions]
    [AllowNullToBooleanConversion]
    [AllowDoubleToBooleanConversion]
    public static class LogicalFunctions {

        public static bool True() {
            return true;
        }
        public static bool False() {
            return false;
        }

        public static object If(
            [AllowDoubleToBooleanConversion] bool condition,
            object ifTrue, object ifFalse) {
            if (condition)
                return ifTrue;
            return ifFalse;
        }

        public static object And(
            [AllowDoubleToBooleanConversion] params bool[] logical) {
            // With no arguments And returns the value error instead of true, which is why the
            // return type is object.
            if (logical.Length == 0)
                return Errors.ValueError;
            // The scan stops at the first false argument.
            foreach (bool l in logical)
                if (!l)
                    return false;
            return true;
        }
        public static object Or(
            [AllowDoubleToBooleanConversion] params bool[] logical) {

            // An empty list yields the value error; otherwise the first true argument ends the
            // scan.
            if (logical.Length == 0)
                return Errors.ValueError;

            foreach (bool l in logical)
                if (l)
                    return true;
            return false;

        }
        public static bool Not(bool logical) {
            return !logical;
        }

    }
}
