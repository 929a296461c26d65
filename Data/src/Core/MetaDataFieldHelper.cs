using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Data.Models.LocationModels;

namespace Data.Core
{
    public static class MetaDataFieldHelper
    {
        private static readonly Regex CoordinatePattern = new Regex(@"^\s*\(?\s*([-+]?\d+(?:\.\d+)?)\s*[,;\s]\s*([-+]?\d+(?:\.\d+)?)\s*\)?\s*$");

        /// <summary>
        /// The coordinate a position field holds ("latitude, longitude", optionally in brackets),
        /// for a field whose name speaks of a position or coordinate or GPS; null for any other
        /// field, for text that is not two numbers and for a position out of range.
        /// </summary>
        public static Coordinate GetCoordinate(string name, string value)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
                return null;

            var lower = name.ToLowerInvariant();
            if (!(lower.Contains("coordinate") || lower.Contains("position") || lower.Contains("gps")))
                return null;

            var match = CoordinatePattern.Match(value);
            if (!match.Success)
                return null;

            var coordinate = new Coordinate(double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture),
                                            double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture));
            return coordinate.HasContent ? coordinate : null;
        }
    }
}
