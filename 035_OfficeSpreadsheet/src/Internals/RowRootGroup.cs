namespace Office.Spreadsheet.Internals
{
}
