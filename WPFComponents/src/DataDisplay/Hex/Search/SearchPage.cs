using System.Windows.Forms;
using WPFComponents.DataDisplay.Hex.Search.Data;

namespace WPFComponents.DataDisplay.Hex.Search
{
    internal class SearchPage : UserControl
    {
        #region Methods

        /// <summary>
        /// These method define a page validation procedure.
        /// </summary>
        /// <returns>true if the page is valid; otherwise, false.</returns>
        public virtual bool ValidatePage()
        {
            // By default every page counts as valid. Override this to check input before
            // searching.
            return true;
        }

        public virtual void OnShown()
        {
        }

        #endregion

        #region Properties

        public virtual SearchParameters Parameters
        {
            // By default a page supplies no search parameters.
            get { return null; }
        }

        #endregion
    }
}
