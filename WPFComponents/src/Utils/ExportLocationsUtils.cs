/*
 * Exports locations to KML files through LocationKMLWriter, either one collection into a single
 * output or a set of journeys with one file per journey. The static fields are state shared across
 * calls. Writer holds the writer of the single-collection export so StopWriter can flag it.
 * FullPath holds the last name produced by GetValidFileName so StopWriter(true) can delete that
 * file. StopCurrentWriter and the two index fields drive cancellation and overall progress for
 * journey exports, every writer gets its per-file limit from GetLimitValue, and both export
 * methods log any exception and return false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Resources;
using Data.Models.LocationModels;
using ReportBase.Utils.KML;
using Services.Helpers;
using Services.Logger;
using Services.Trace;

namespace WPFComponents.Utils
{
    public static class ExportLocationsUtils
    {
        /// <summary>
        /// Per-file location limit handed to every writer; the journey export also compares each
        /// journey's waypoint count against it to decide whether Write may split the output.
        /// </summary>
        private const int LimitPerFile = 25000;
        /// <summary>
        /// Set only by the single-collection CreateKmlFile while it runs, so StopWriter can raise
        /// its StopWriting flag; reset to null after a successful write.
        /// </summary>
        public static LocationKMLWriter Writer;
        /// <summary>
        /// Last path chosen by GetValidFileName; StopWriter(true) deletes the file at this path,
        /// and a successful single export clears it.
        /// </summary>
        public static string FullPath;
        /// <summary>
        /// Cancellation request for journey exports, read by each journey writer's progress handler
        /// and again after each journey; reset at the start of every journey export.
        /// </summary>
        public static bool StopCurrentWriter = false;
        /// <summary>
        /// Sum of the waypoint counts of journeys already written, added to each writer's own index
        /// so progress runs across the whole export.
        /// </summary>
        public static int CurrentLocationIndex = 0;
        /// <summary>
        /// One-based number of the journey being written, reported as FileIndex in progress events.
        /// </summary>
        public static int CurrentJourneyIndex = 0;

        /// <summary>
        /// Writes all given locations to fileName with a single writer, forwarding its progress to
        /// the optional handler; createMultiple is passed to Write unchanged. Returns true on
        /// success and false once any exception has been logged.
        /// </summary>
        public static bool CreateKmlFile(IEnumerable<Location> locations, string fileName, EventHandler<LocationProceededEventArgs> onLocationProceeded = null, bool createMultiple = false)
        {
            Writer = new LocationKMLWriter { LimitPerFile = ExportLocationsUtils.GetLimitValue() };
            if (onLocationProceeded != null)
            {
                Writer.LocationProceeded += onLocationProceeded;
            }
            try
            {
                Writer.Add(locations);
                Writer.Write(fileName, createMultiple);
                if (onLocationProceeded != null)
                {
                    Writer.LocationProceeded -= onLocationProceeded;
                }
                Writer = null;
                // Clearing FullPath here keeps a later StopWriter(true) from deleting the file
                // just completed.
                ExportLocationsUtils.FullPath = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to export locations");
                ServiceLog.Error("ExportLocationsUtils.CreateKmlFile error: {0}\r\n{1}", new object[]
                {
                    ex.Message, ex.StackTrace
                });
                // The handler is detached on failure as well, so the writer no longer holds a
                // reference to it.
                if (onLocationProceeded != null)
                {
                    Writer.LocationProceeded -= onLocationProceeded;
                }
                return false;
            }
        }

        /// <summary>
        /// Writes each journey's waypoints to its own file in path, named from defaultName and the
        /// journey's start time, with progress renumbered across all journeys. Stops after the
        /// current journey once StopCurrentWriter is set; returns true when the loop ends or is
        /// stopped, and false after logging an exception.
        /// </summary>
        public static bool CreateKmlFile(IEnumerable<Journey> journeys, string path, string defaultName, EventHandler<LocationProceededEventArgs> onLocationProceeded = null, bool createMultiple = false)
        {
            ExportLocationsUtils.StopCurrentWriter = false;
            ExportLocationsUtils.CurrentLocationIndex = 0;
            ExportLocationsUtils.CurrentJourneyIndex = 0;
            try
            {
                foreach (Journey current in journeys)
                {
                    // A fresh writer per journey keeps the files separate; this writer is never
                    // stored in Writer, so StopWriter cannot reach it and cancellation goes
                    // through StopCurrentWriter instead.
                    LocationKMLWriter tempWriter = new LocationKMLWriter { LimitPerFile = ExportLocationsUtils.GetLimitValue() };
                    ExportLocationsUtils.CurrentJourneyIndex++;
                    // Wraps the writer's progress: it passes a pending stop request on to the
                    // writer at its next progress event and reports a combined index. For example,
                    // after journeys of 100 and 50 points, index 10 of the third journey is
                    // reported as 160 with FileIndex 3.
                    tempWriter.LocationProceeded += delegate(object sender, LocationProceededEventArgs args)
                    {
                        LocationKMLWriter realWriter = sender as LocationKMLWriter;
                        if (realWriter != null && StopCurrentWriter)
                        {
                            realWriter.StopWriting = true;
                        }
                        if (onLocationProceeded != null)
                        {
                            onLocationProceeded(realWriter, new LocationProceededEventArgs
                            {
                                ProceededLocationIndex = ExportLocationsUtils.CurrentLocationIndex + args.ProceededLocationIndex, 
                                FileIndex = ExportLocationsUtils.CurrentJourneyIndex
                            });
                        }
                    };
                    tempWriter.Add(current.WayPoints);
                    // The start time comes from the journey, else from the first waypoint's
                    // timestamp; with neither, MinValue gives the prefix 1_1_1_0_0_0.
                    DateTimeOffset date = DateTimeOffset.MinValue;
                    if (current.StartTime.HasContent)
                    {
                        date = current.StartTime.Value.Value;
                    }
                    else if (current.WayPoints.Any<Location>() && current.WayPoints.First<Location>().TimeStamp.HasContent)
                    {
                        date = current.WayPoints.First<Location>().TimeStamp.Value.Value;
                    }
                    // Components are joined without zero padding as
                    // day_month_year_hour_minute_second, so month 3 appears as 3, not 03.
                    string prefix = string.Format("{0}_{1}_{2}_{3}_{4}_{5}", new object[]
                    {
                        date.Day, 
                        date.Month, 
                        date.Year,                         
                        date.Hour, 
                        date.Minute,
                        date.Second
                    });
                    string filenameToWrite = Path.Combine(path, string.Format("{0}_{1}", defaultName, prefix));
                    // If the base name already exists as .kml, numbered suffixes are tried from 2:
                    // a taken name.kml leads to name(2), then name(3), until a free name is found.
                    int prefixNumber = 2;
                    string filenameToCheck = filenameToWrite;
                    while (System.IO.File.Exists(filenameToWrite + ".kml"))
                    {
                        filenameToWrite = Path.Combine(path, string.Format("{0}({1})", filenameToCheck, prefixNumber++));
                    }
                    string filename = filenameToWrite + ".kml";
                    // Splitting into several files is requested only when the journey exceeds the
                    // limit; for example, 30000 waypoints against 25000 gives true.
                    tempWriter.Write(filename, current.WayPoints.Count<Location>() > tempWriter.LimitPerFile);
                    // Advanced after the write so the next journey's progress continues from this
                    // total.
                    ExportLocationsUtils.CurrentLocationIndex += current.WayPoints.Count;
                    tempWriter = null;
                    // The stop flag is checked only after the current writer returns, so the loop
                    // exits between journeys and the method still returns true.
                    if (ExportLocationsUtils.StopCurrentWriter)
                    {
                        break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to export journeys");
                ServiceLog.Error("ExportJourneysUtils.CreateKmlFile error: {0}\r\n{1}", new object[]
                {
                    ex.Message, ex.StackTrace
                });
            }
            return false;
        }

        public static int GetLimitValue()
        {
            return LimitPerFile;
        }

        /// <summary>
        /// Flags the single-collection writer to stop; with clean set, also deletes the file at
        /// FullPath if it exists. Journey exports are stopped through StopCurrentWriter instead.
        /// </summary>
        public static void StopWriter(bool clean = false)
        {
            if (Writer != null)
            {
                Writer.StopWriting = true;
            }
            if (clean && !string.IsNullOrEmpty(FullPath) && System.IO.File.Exists(FullPath))
            {
                System.IO.File.Delete(FullPath);
            }
        }

        /// <summary>
        /// Builds a unique .kml path in folderPath from fileName and stores it in FullPath before
        /// returning it, so StopWriter(true) can later remove that file.
        /// </summary>
        public static string GetValidFileName(string folderPath, string fileName)
        {
            string text = ResourceService.GetString("ExportEmailsToFilesUntitled");
            // Replaces the literal &quot; and each of ' " , & ? % . * : # / \ - with a space, then
            // trims only the ends. For example, "Trip: 1.2" becomes "Trip  1 2".
            text = Regex.Replace(fileName, @"&quot;|['"",&?%\.*:#/\\-]", " ").Trim();
            if (text.Length > 0)
            {
                text = PathHelper.GetSafeFileName(text);
                // The cap of 50 characters is applied after PathHelper has made the name safe and
                // before the extension is added.
                if (text.Length > 50)
                {
                    text = text.Substring(0, 50);
                }
            }
            else
            {
                // A name that is empty after cleaning falls back to the localized untitled text.
                text = ResourceService.GetString("ExportEmailsToFilesUntitled");
            }

            FullPath = Path.Combine(folderPath, text) + ".kml";

            int num = 2;
            // Existing files are skipped with numbers from 2: a taken Trip.kml gives Trip(2).kml,
            // then Trip(3).kml.
            while (System.IO.File.Exists(FullPath))
            {
                FullPath = Path.Combine(folderPath, string.Format("{0}({1}).kml", text, num++));
            }

            return FullPath;
        }
    }
}
