namespace ReportBase
{
    /// <summary>
    /// The file format of a spreadsheet report: Excel 2007 (.xlsx), Excel 97-2003 (.xls) or
    /// OpenDocument (.ods).
    /// </summary>
    public enum OutputFileFormat
    {
        Excel,
        ExcelXls,
        Ods
    }
}
