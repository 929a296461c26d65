/*
 * Extension helpers for journeys: a size test, and a one-call export that returns the written
 * file's path.
 */
using Data.Models.LocationModels;

namespace Reports.NewDocumentReport.Utils
{
    public static class JourneyUtils
    {
        /// <summary>
        /// True for more than ten waypoints: ten gives false and eleven gives true.
        /// </summary>
        public static bool ShouldTruncate(this Journey journey)
        {
            return journey.WayPoints.Count > 10;
        }

        public static string ExtractToTextFile(this Journey journey, string targetPath, int id)
        {
            var journeyExtractor = new JourneyExtractor(journey, targetPath, id);
            return journeyExtractor.Result;
        }
    }
}
