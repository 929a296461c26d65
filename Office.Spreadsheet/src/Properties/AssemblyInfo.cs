using System.Runtime.CompilerServices;

// The tests reach the address, formula-text and part-reading helpers, which are internal.
[assembly: InternalsVisibleTo("Office.Spreadsheet.Tests")]
