/*
 * A tab page that fills its whole area with one search page and keeps that page and its search
 * type, so the owner can tell which search each tab holds.
 */
using System.Windows.Forms;
using WPFComponents.Utils;

namespace Presentation.DataDisplay.Hex.Dialogs
{
    internal class SearchTabPage : TabPage
    {
        public SearchTabPage(Search.SearchPage searchPage, Search.SearchType searchType, string text)
            : base(text)
        {
            SearchPage = searchPage;
            SearchType = searchType;
            searchPage.Dock = DockStyle.Fill;
            Controls.Add(searchPage);
        }

        public Search.SearchPage SearchPage { get; private set; }
        public Search.SearchType SearchType { get; private set; }
    }
}
