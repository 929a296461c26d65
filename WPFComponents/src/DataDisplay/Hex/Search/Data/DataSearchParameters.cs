/*
 * Concrete search parameters for data searches, keeping the base defaults.
 */
namespace WPFComponents.DataDisplay.Hex.Search.Data
{
    internal class DataSearchParameters : SearchParameters
    {
        public DataSearchParameters()
        {
        }
    }
}
