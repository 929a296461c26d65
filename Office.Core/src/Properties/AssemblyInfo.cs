using System.Runtime.CompilerServices;

// The spreadsheet library's undo units build on this assembly's CompositeUndoUnit and override
// its empty clone.
[assembly: InternalsVisibleTo("Office.Spreadsheet")]
