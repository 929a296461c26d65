namespace Office.Spreadsheet {
    /// <summary>
    /// Sheet for a macro module that adds nothing beyond Sheet.
    /// </summary>
    internal class VbModule : Sheet {
        public VbModule(Workbook wb, SheetInfo info)
            : base(wb, info) {
        }
    }
}
