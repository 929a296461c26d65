/*
 * A memberless controller whose behavior all comes from AbstractSearchController.
 */
using Presentation.Core;

namespace Presentation.DataDisplay.Hex.Search.Regex
{
    internal class RegexSearchController : AbstractSearchController<RegexSearchController, RegexSearchViewContent>
    {
    }
}
