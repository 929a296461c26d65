/*
 * Hosts one search page inside a tab, keeping the page and its search type so code holding the tab
 * can reach both.
 */
using System.Windows.Forms;
using WPFComponents.DataDisplay.Hex.Search;

namespace WPFComponents.DataDisplay.Hex.Dialogs
{
    internal class SearchTabPage : TabPage
    {
        public SearchTabPage(SearchPage searchPage, SearchType searchType, string text)
            : base(text)
        {
            SearchPage = searchPage;
            SearchType = searchType;

            // Filling the tab lets the page resize along with it.
            searchPage.Dock = DockStyle.Fill;
            Controls.Add(searchPage);
        }

        public SearchPage SearchPage { get; private set; }
        public SearchType SearchType { get; private set; }
    }
}
