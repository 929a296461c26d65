/*
 * Turns EXIF GPS latitude and longitude tags into signed decimal degrees and a display field. Both
 * coordinate readers, one over a plain dictionary and one over MetaData, require all four tags (a
 * value and a reference for each axis) before calling the shared parser. A missing tag or an
 * unparsable value yields null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Data.Core;
using Data.Files;
using Data.Models.LocationModels;
using Utils.Collections;
using Common.Resources;

namespace Logic.Services.Media.Codecs.GenericImage
{
	public class LatLongMetadataField : ICustomMetaDataField
	{
		private const string GPSLatitudeKey = "GPSLatitude";
		private const string GPSLatitudeRefKey = "GPSLatitudeRef";
		private const string GPSLongitudeKey = "GPSLongitude";
		private const string GPSLongitudeRefKey = "GPSLongitudeRef";
		
		public bool TryGetMetadata(IDictionary<string, string> source, out MetaDataField metadata)
		{
			var coordinates = GetCoordinates(source);
			if (coordinates == null)
			{
				metadata = null;
				return false;
			}
	
			string key = ResourceService.GetString("MetaDataLatitudeAndLongitude");
            string value = $"{Coordinate.ToDegrees(coordinates.Item1)} / {Coordinate.ToDegrees(coordinates.Item2)}";
			metadata = new MetaDataField(key, value, CustomMetaData.GroupName);
			return true;
		}

		private static Tuple<double, double> GetCoordinates(IDictionary<string, string> source)
		{
			string latitudeString;
			string latRef;
			string longitudeString;
			string longRef;
			if (!source.TryGetValue(GPSLatitudeKey, out latitudeString) || !source.TryGetValue(GPSLatitudeRefKey, out latRef) || !source.TryGetValue(GPSLongitudeKey, out longitudeString) || !source.TryGetValue(GPSLongitudeRefKey, out longRef))
			{
				return null;
			}

			return ParseCoordinates(latitudeString, latRef, longitudeString, longRef);
		}

        /// <summary>
        /// Videos are checked for a combined "Lat/Lon/Elev" entry instead of the four GPS tags. For
        /// other nodes, all four tags only need to be non-null; their values are not parsed, so
        /// this can be true where GetCoordinates returns null.
        /// </summary>
        public static bool CoordinatesExist(Node node)
        {
            if (node.Tags.Contains("Video"))
            {
                return node.MetaData.Any(m => m.Name == "Lat/Lon/Elev");
            }

            return node.MetaData[GPSLatitudeKey] != null && node.MetaData[GPSLatitudeRefKey] != null &&
                node.MetaData[GPSLongitudeKey] != null && node.MetaData[GPSLongitudeRefKey] != null;
        }

		public static Tuple<double, double> GetCoordinates(MetaData source)
		{
			string latitudeString = source[GPSLatitudeKey];
			string latRef = source[GPSLatitudeRefKey];
			string longitudeString = source[GPSLongitudeKey];
			string longRef = source[GPSLongitudeRefKey];

			if (latitudeString == null || latRef == null || longitudeString == null || longRef == null)
			{
				return null;
			}

			return ParseCoordinates(latitudeString, latRef, longitudeString, longRef);
		}

		private static Tuple<double, double> ParseCoordinates(string latitudeString, string latRefString, string longitudeString, string longRefString)
		{
			int latVector = DirectionToVector(latRefString);
			int longVector = DirectionToVector(longRefString);

			// Each value is expected as comma-separated degrees, minutes and seconds; parts beyond
			// the third are ignored, and fewer than three give null.
			var latitudeParts = latitudeString.Split(',');
			double latDegrees;
			double latMinutes;
			double latSeconds;
			// Invariant culture makes '.' the decimal separator on any system locale, and
			// NumberStyles.Any tolerates spaces left after the split.
			if (latitudeParts.Length < 3
				|| !double.TryParse(latitudeParts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out latDegrees)
				|| !double.TryParse(latitudeParts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out latMinutes)
				|| !double.TryParse(latitudeParts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out latSeconds))
			{
				return null;
			}

			// For example, "51,30,36" gives 51 + 30/60 + 36/3600 = 51.51.
			double latitude = latDegrees + (latMinutes / 60) + (latSeconds / 3600);

			var longitudeParts = longitudeString.Split(',');
			double longDegrees;
			double longMinutes;
			double longSeconds;
			if (longitudeParts.Length < 3
				|| !double.TryParse(longitudeParts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out longDegrees)
				|| !double.TryParse(longitudeParts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out longMinutes)
				|| !double.TryParse(longitudeParts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out longSeconds))
			{
				return null;
			}

			double longitude = longDegrees + (longMinutes / 60) + (longSeconds / 3600);
			
			// The sign is applied last, so "33,52,12" with reference "S" gives -(33 + 0.8667 +
			// 0.0033), about -33.87.
			return Tuple.Create(latVector * latitude, longVector * longitude);
		}

		private static int DirectionToVector(string direction)
		{
            // A missing or unrecognized reference counts as north or east and keeps the value
            // positive; letters match regardless of case.
            if (direction == null) return 1;
			switch (direction.ToLower())
			{
				case "n":
				case "e":
					return 1;
				case "w":
				case "s":
					return -1;
				default:
					return 1;
			}
		}
	}
}
