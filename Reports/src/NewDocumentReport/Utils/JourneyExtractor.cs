/*
 * Writes a journey's waypoints as comma-separated lines to a text file named after an id, creating
 * the folder first. The constructor does all the work, and exceptions reach the caller.
 */
using System;
using System.Globalization;
using System.IO;
using Data;
using Data.Models.LocationModels;
using Data.Store;

namespace Reports.NewDocumentReport.Utils
{
    class JourneyExtractor
    {
        private readonly Journey _journey;
        private readonly string _targetPath;
        private readonly int _id;

        public JourneyExtractor(Journey journey, string targetPath, int id)
        {
            _journey = journey;
            _targetPath = targetPath;
            _id = id;

            if (!Directory.Exists(_targetPath))
            {
                Directory.CreateDirectory(_targetPath);
            }

            Extract();
        }

        private void Extract()
        {
            // An existing file at this path is overwritten.
            using (var writer = new StreamWriter(Result))
            {
                writer.WriteLine("Latitude,Longitude,Timestamp");
                foreach (var pos in _journey.WayPoints)
                {
                    // Latitude and longitude use the invariant culture, so the decimal point never
                    // clashes with the comma separator; both values are quoted.
                    writer.Write("\"{0}\",\"{1}\"",
                                 pos.Position.Value.Latitude.Value.ToString(CultureInfo.InvariantCulture),
                                 pos.Position.Value.Longitude.Value.ToString(CultureInfo.InvariantCulture));

                    // The timestamp field is written only when the waypoint has one, so such lines
                    // have two fields instead of three.
                    if (pos.TimeStamp.HasContent)
                    {
                        writer.Write(String.Format(",\"{0}\"", pos.TimeStamp.Value));
                    }
                    writer.WriteLine();
                }
            }
        }

        private string FileName
        {
            get
            {
                return String.Format("journey-{0}.txt", _id);
            }
        }

        public string Result
        {
            get
            {
                return Path.Combine(_targetPath, FileName);
            }
        }
    }
}
