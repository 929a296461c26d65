using System;
using System.Reflection;
using Office.Spreadsheet;

namespace Office.Spreadsheet.Extensibility
{
    /// <summary>
    /// Used to specify a localizer for an addin that returns localized
    /// function names
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class AddInLocalizerAttribute : Attribute
    {
        #region Private fields

        private readonly IFunctionLocalizer _loc;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Function localizer</param>
        public AddInLocalizerAttribute(Type loc)
        {
            // The localizer type must have a public parameterless constructor, or GetConstructor
            // returns null and Invoke throws. A type that does not implement IFunctionLocalizer
            // leaves Localizer null.
            _loc = loc.GetConstructor(Type.EmptyTypes).Invoke(null) as IFunctionLocalizer;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Function localizer
        /// </summary>
        public IFunctionLocalizer Localizer
        {
            get
            {
                return _loc;
            }
        }

        #endregion
    }
}
