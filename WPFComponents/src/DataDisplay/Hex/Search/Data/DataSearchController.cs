/*
 * Concrete search controller that pairs the search base with the data search view content.
 */
namespace WPFComponents.DataDisplay.Hex.Search.Data
{
    internal class DataSearchController : AbstractSearchController<DataSearchController, DataSearchViewContent>
    {
        public DataSearchController()
        {
            
        }
    }
}
