/*
 * Provides one shared marker object; the private constructor blocks other instances.
 */
namespace Office.Spreadsheet
{
    internal class FillMarker
    {
        private FillMarker() { }

        public static FillMarker Instance = new FillMarker();
    }
}
