using System.Runtime.CompilerServices;

// The spreadsheet engine converts the arguments of add-in functions with this assembly's
// parameter converters and reads error codes through Error.Parse.
[assembly: InternalsVisibleTo("Office.Spreadsheet")]
