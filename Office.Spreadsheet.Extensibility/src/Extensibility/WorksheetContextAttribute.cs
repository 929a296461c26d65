using System;

namespace Office.Spreadsheet.Extensibility
{
    /// <summary>
    /// Attribute to indicate a parameter to the addin function
    /// should be set to the worksheet that the function was called from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class WorksheetContextAttribute : Attribute
    {
    }
}
