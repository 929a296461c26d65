/*
 * Categories for a location record; Unknown is zero and thus the default, followed by thirteen
 * specific kinds.
 */
namespace WPFComponents.ModelPresenter
{
    public enum LocationCategories
    {
        Unknown,
        CellTower,
        WifiNetwork,
        Entered,
        Home,
        GpsFix,
        TomTom,
        Reminder,
        Harvested,
        Recent,
        Favorite,
        Media,
        Foursquare,
        Frequent,
    }
}
