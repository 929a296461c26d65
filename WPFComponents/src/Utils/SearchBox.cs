using System.Windows.Controls;

namespace WPFComponents.Utils
{
    /// <summary>
    /// The text box the global search is typed into; the search box control reacts to its text.
    /// </summary>
    public class SearchBox : TextBox
    {
    }
}
