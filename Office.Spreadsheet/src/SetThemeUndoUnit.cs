/*
 * Undo unit that assigns a stored theme to a workbook when it is run.
 */
using Office.Core;
using Office.Drawing;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Replaces the set of theme with a new theme.
    /// </summary>
    class SetThemeUndoUnit : IUndoUnit
    {
        #region Constructors

        public SetThemeUndoUnit(Workbook owner, Theme theme)
        {
            this.owner = owner;
            this.theme = theme;
        }
        #endregion

        #region IUndoUnit Members

        /// <summary>
        /// Sets the theme captured at construction, which is not necessarily the theme the workbook
        /// has now.
        /// </summary>
        public void Do()
        {
            owner.Theme = theme;
        }

        /// <summary>
        /// Returns false, so consecutive theme changes stay as separate undo steps.
        /// </summary>
        public bool Merge(IUndoUnit unit)
        {
            return false;
        }
        #endregion

        readonly Workbook owner;
        readonly Theme theme;
    }
}
