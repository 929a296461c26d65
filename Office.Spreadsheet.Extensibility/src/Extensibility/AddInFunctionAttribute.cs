using System;
using Office.Spreadsheet;

namespace Office.Spreadsheet.Extensibility
{
    #region AddInFunctionAttribute class declaration
    /// <summary>
    /// Used to specify the Name/Description and Category to an addin function.
    /// If specify a category with a space at the end like "Math " it will be
    /// the default category for that assembly when added to the workbook.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AddInFunctionAttribute : Attribute
    {
        #region Public properties

        /// <summary>
        /// The name of the function.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// The description of the function
        /// </summary>
        public String Description { get; set; }

        /// <summary>
        /// The catogry the function is in.
        /// </summary>
        public String Category { get; set; }
        #endregion
    }
	#endregion
}
