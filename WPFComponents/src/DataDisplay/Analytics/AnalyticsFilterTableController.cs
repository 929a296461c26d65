/*
 * Controller for the analytics filter table view; it adds no behaviour of its own.
 */
using WPFComponents.Core;

namespace WPFComponents.DataDisplay.Analytics
{
    class AnalyticsFilterTableController : AbstractController<AnalyticsFilterTableViewContent>
    {
    }
}
