/*
 * Binds itself and RegexSearchViewContent to the generic base controller, adding no members.
 */
namespace WPFComponents.DataDisplay.Hex.Search.Regex
{
    class RegexSearchController : AbstractSearchController<RegexSearchController, RegexSearchViewContent>
    {
    }
}
