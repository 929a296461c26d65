namespace Office.Spreadsheet
{
    /// <summary>
    /// Defines constants that can be used to identify built-in defined names. 
    /// </summary>
    static class BuiltInDefinedNames
    {
        /// <summary>
        /// The range of cells that are specified as the print area in a worksheet. 
        /// </summary>
        public const string PrintArea = "_xlnm.Print_Area";

        /// <summary>
        /// Rows or columns that are to be repeated at the top or left of each printed page.
        /// </summary>
        public const string PrintTitles = "_xlnm.Print_Titles";

        /// <summary>
        /// The range of cells that is specified as the search criteria in a worksheet. 
        /// </summary>
        public const string Criteria = "_xlnm.Criteria";

        /// <summary>
        /// The range of cells that is specified as the AutoFilter area in a worksheet. 
        /// </summary>
        public const string FilterDatabase = "_xlnm._FilterDatabase";

        /// <summary>
        /// The range of cells that are set by using the Set Extract button when advanced filtering is specified.
        /// </summary>
        public const string Extract = "_xlnm.Extract";

        /// <summary>
        /// Consolidated output when using the Data Consolidation command from the Data tab.
        /// </summary>
        public const string ConsolidateArea = "_xlnm.Consolidate_Area";

        /// <summary>
        /// A list in a worksheet. 
        /// </summary>
        public const string Database = "_xlnm.Database";

        /// <summary>
        /// The title for a chart sheet. 
        /// </summary>
        public const string SheetTitle = "_xlnm.Sheet_Title";

        /// <summary>
        /// Returns true only when name equals one of the eight constants above exactly. A string
        /// switch compares ordinally and case-sensitively, so any other casing or spacing returns
        /// false, and a null name matches no case and also returns false.
        /// </summary>
        internal static bool IsBuiltInName(string name) {
            switch (name) {
                // A new constant added to this class is reported as not built in until it is also
                // listed here.
                case ConsolidateArea:
                case Criteria:
                case Database:
                case Extract:
                case FilterDatabase:
                case PrintArea:
                case PrintTitles:
                case SheetTitle:
                    return true;
                default:
                    return false;
            }
        }
    }
}
