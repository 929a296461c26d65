using System;

namespace WPFComponents.WPFGrid.Rules
{
    /// <summary>
    /// Base for rules that check one row of table data; subclasses supply the check in
    /// CheckInternal.
    /// </summary>
    public abstract class ModelColumnRule
    {
        #region Properties
        /// <summary>
        /// The table conent
        /// </summary>
        public ITableData TableData { get; set; }
        #endregion //Properties

        #region Methods
        /// <summary>
        /// Checks the data for this row against the rule
        /// </summary>
        public bool Run()
        {
            // TableData must be set before Run, so CheckInternal can rely on it being non-null.
            if (TableData == null)
            {
                throw new InvalidOperationException("One of the check propeties isn't initialized");
            }
            return CheckInternal();
        }

        /// <summary>
        /// The internal check implmentation
        /// </summary>
        protected abstract bool CheckInternal();

        #endregion //Methods
    }
}
