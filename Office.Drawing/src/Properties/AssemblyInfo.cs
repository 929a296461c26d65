using System.Runtime.CompilerServices;

// The spreadsheet library measures rows and columns with this assembly's point and pixel
// conversions and maps theme fonts through its font scheme.
[assembly: InternalsVisibleTo("Office.Spreadsheet")]
