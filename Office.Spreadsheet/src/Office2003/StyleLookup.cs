/*
 * Maps style id strings to StyleRecord entries so style references can be looked up.
 */
using System.Collections.Generic;
namespace Office.Spreadsheet.Office2003
{
    internal class StyleLookup : Dictionary<string, StyleRecord>
    {
    }
}
