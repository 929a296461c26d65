/*
 * Base control for a search page: validation passes by default, OnShown does nothing, and
 * Parameters stays null unless a derived page overrides them.
 */
using System.Windows.Forms;
using WPFComponents.ViewModels;
using WPFComponents.Validations;
using Zalvetor.LegacyPlugins.Search.String;

namespace Presentation.DataDisplay.Hex.Search
{
    internal class SearchPage : UserControl
    {        
        public virtual bool ValidatePage()
        {
            return true;
        }
        public virtual void OnShown()
        {
        }
        public virtual SearchParameters Parameters
        {
            get
            {
                return null;
            }
        }
    }
}
