/*
 * Declares AnalyticsController, a public class that has no members.
 */
namespace WPFComponents.DataControllers
{
    public class AnalyticsController
    {
    }
}
