/*
 * Loads the Olson time zone database from a zip archive, extracts it into isolated storage, parses
 * its zones and overlays the daylight-saving periods saved in configuration to build custom
 * TimeZoneInfo objects. One lazily built instance holds the parsed original zones, the derived
 * custom zones and a settings list, and the static accessors read it after calling Initialize.
 * SaveDaylights writes the configuration and then rebuilds the custom zones through
 * UpdateTimeZonesFromConfiguration, which uses MergeRules to fit each saved year into the zone's
 * own adjustment rules. When a project loads, the configured zone is copied into its data store if
 * timestamp shifting is enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using Services.Application;
using Services.Configuration;
using Services.IsolatedStorage;
using Services.Logger;
using Utils.OlsonDatabaseParser;
using Utils.OlsonDatabaseParser.Extensions;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace Logic.Services.TimeZone
{
    public class TimeZoneService
    {
        private const string TZDATABASE_DIRECTORY = "OlsonDatabaseFiles";
        private const string TZDATABASE_FILENAME = "OlsonDatabaseFiles.zip";
        private static TimeZoneService _instance;
        /// <summary>
        /// Created signaled, so the first WaitOne in Initialize passes at once; it is reset while
        /// the instance is being built and set again in the task's finally block.
        /// </summary>
        private static readonly ManualResetEvent _initResetEvent = new ManualResetEvent(true);
        /// <summary>
        /// Readonly and reused: UpdateTimeZonesFromConfiguration clears and refills it, ordered by
        /// offset hours and then display name.
        /// </summary>
        private readonly List<System.TimeZoneInfo> _customTimeZones = new List<System.TimeZoneInfo>();
        private List<TimeZoneSettings> _timeZonesSettings;
        private OlsonDatabaseParser _olsonDatabaseParser;
        /// <summary>
        /// Zones exactly as parsed from the database; they are never replaced after loading and
        /// serve as the base for every rebuild of the custom zones.
        /// </summary>
        private List<System.TimeZoneInfo> _originalTimeZones;
        private string _localZoneId;

        private TimeZoneService()
        {
            if (_timeZonesSettings != null)
            {
                //Single initialize 
                return;
            }
            
            string fullArchiveName = Path.Combine(ApplicationService.RunPath, TZDATABASE_DIRECTORY, TZDATABASE_FILENAME);
            var extractDirectory = IsolatedStorageService.CreateIsolatedPath(TZDATABASE_DIRECTORY);
            var extractFilePath = IsolatedStorageService.CreateIsolatedFilePath(extractDirectory, TZDATABASE_FILENAME);
            var applicationService = ServiceManager.Get<ApplicationService>();
            // In the flagged branch the archive comes from application resources and is first
            // written into isolated storage; otherwise it must exist under the run path. A missing
            // archive or resource returns early, leaving the parser and both lists null and the
            // project event unsubscribed.
            if (applicationService.IsUFEDReader)
            {
                string resourceName = Path.GetFileNameWithoutExtension(TZDATABASE_FILENAME);
                var archiveBytes = applicationService.GetObjectFromApplicationResources(resourceName);
                if (archiveBytes != null)
                {
                    byte[] archiveByteArray = (byte[])archiveBytes;
                    using (var fs = IsolatedStorageService.CreateIsolatedFile(extractFilePath, FileMode.Create, FileAccess.Write, FileShare.Write))
                    {
                        fs.Write(archiveByteArray, 0, archiveByteArray.Length);
                    }
                    fullArchiveName = extractFilePath.Path;
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (!File.Exists(fullArchiveName))
                    return;
            }

            this.ExtractZipFile(fullArchiveName, extractDirectory.Path);

            this._olsonDatabaseParser = new OlsonDatabaseParser(extractDirectory.Path);
            this.LoadingTzFile();
            this.UpdateTimeZonesFromConfiguration();
            
            ProjectService.ProjectLoaded +=OnProjectLoaded;
        }

        /// <summary>
        /// Writes every file entry of the archive under outFolder, keeping each entry's relative
        /// path and overwriting existing files through File.Create. Directory entries are skipped,
        /// because their folders are created on demand from each file's path.
        /// </summary>
        private void ExtractZipFile(String archiveFilenameIn, String outFolder, String password = null)
        {
            ZipFile zf = null;
            try
            {
                var fs = File.OpenRead(archiveFilenameIn);
                zf = new ZipFile(fs);
                if (!String.IsNullOrEmpty(password))
                {
                    zf.Password = password;
                }
                foreach (ZipEntry zipEntry in zf)
                {
                    if (!zipEntry.IsFile)
                    {
                        continue; 
                    }
                    String entryFileName = zipEntry.Name;
                    var buffer = new byte[4096];     
                    var zipStream = zf.GetInputStream(zipEntry);

                    String fullZipToPath = Path.Combine(outFolder, entryFileName);
                    string directoryName = Path.GetDirectoryName(fullZipToPath);
                    if (directoryName.Length > 0)
                        Directory.CreateDirectory(directoryName);

                    using (var streamWriter = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                    }
                }
            }
            finally
            {
                if (zf != null)
                {
                    // With IsStreamOwner set, Close also disposes the FileStream opened above,
                    // which is not wrapped in its own using block.
                    zf.IsStreamOwner = true; 
                    zf.Close(); 
                }
            }
        }

        private void LoadingTzFile()
        {
            // The null-coalescing keeps a list that is already loaded, so the database is parsed
            // at most once per instance.
            this._originalTimeZones = _originalTimeZones ??
                                      new List<System.TimeZoneInfo>(_olsonDatabaseParser.GetTimeZones());
        }

        private void OnProjectLoaded(object sender, ProjectEventArgs e)
        {
            var projectState = e.ProjectState;
            if (projectState != null)
            {
                var timeZoneConfiguration = ConfigurationService.GetSection<TimeZoneConfiguration>();
                // The zone is applied only when shifting is on; GetTimeZoneById returns null for
                // an unknown id, and that null is stored as is.
                if (timeZoneConfiguration.ShiftTimestamps)
                {  
                    //set timeZone
                    var timeZoneInfo = GetTimeZoneById(timeZoneConfiguration.TimeZoneId);
                    projectState.DataStore.EnableDaylightSavings = timeZoneConfiguration.EnableDaylightSavings;
                    projectState.DataStore.TimeZoneInfo = timeZoneInfo;
                }
            }
        }

        /// <summary>
        /// Blocks only while a construction started by an earlier call is still running. The call
        /// that finds no instance resets the event, queues the constructor on a task and returns
        /// without waiting for it to finish. A constructor exception is logged rather than
        /// rethrown, and the finally block always sets the event again, so later callers cannot
        /// stay blocked.
        /// </summary>
        public static void Initialize()
        {
            //Check single initialize
            _initResetEvent.WaitOne();
            if (_instance == null)
            {
                _initResetEvent.Reset();
                Task.Factory.
                    StartNew(() =>
                    {
                        try
                        {
                            _instance = new TimeZoneService();
                        }
                        catch (Exception error)
                        {
                            ServiceLog.Error(error);
                        }
                        finally
                        {
                            _initResetEvent.Set();
                        }
                    });
            }
        }
        
        public static System.TimeZoneInfo GetFirstTimeZoneInfoByOffset(TimeSpan utcOffset)
        {
            //Base find
            Initialize();
            // Returns the first match in sorted order. For example, if two zones both have a
            // +05:00 base offset, the one whose display name sorts first wins, because the list is
            // ordered by offset hours and then by display name.
            return _instance._customTimeZones.FirstOrDefault(z=>z.BaseUtcOffset == utcOffset);
        }

        public static IEnumerable<TimeZoneSettings> GetTimeZones()
        {
            Initialize();
            return _instance._timeZonesSettings;
        }

        public static string GetLocalZoneId()
        {
            Initialize();
            return _instance._localZoneId;
        }

        public static TimeZoneSettings GetLocalZoneSettings()
        {
            Initialize();
            return _instance._timeZonesSettings.FirstOrDefault(z => z.ZoneId == _instance._localZoneId);
        }

        public static TimeZoneSettings GetTimeZoneSettingsById(string id)
        {
            Initialize();
            return _instance._timeZonesSettings.FirstOrDefault(z => z.ZoneId == id);
        }

        public static System.TimeZoneInfo GetTimeZoneById(string id)
        {
            Initialize();
            return _instance._customTimeZones.FirstOrDefault(z => z.Id == id);
        }

        private System.TimeZoneInfo GetOriginalTimeZoneById(string id)
        {
            //Get default timezone without daylights
            return _originalTimeZones.FirstOrDefault(z => z.Id == id);
        }

        /// <summary>
        /// Replaces every saved daylight period with the given configlets, persists them and
        /// rebuilds the custom zones. A configlet with a zero start or end day is kept unchanged as
        /// an empty period. The DateTime constructors throw for an invalid day or month, and such
        /// an exception escapes before Save runs.
        /// </summary>
        public static void SaveDaylights(IEnumerable<TimeZoneDaylightConfiglet> configlets)
        {
            Initialize();
            var daylights = ConfigurationService.GetSection<TimeZoneDaylightConfiguration>();
            daylights.DaylightSavings.Clear();
            foreach (var dayLightSaving in configlets)
            {
                //Round saved day
                if (dayLightSaving.StartDay == 0
                    || dayLightSaving.EndDay == 0)
                {
                    //Empty date
                    daylights.DaylightSavings.Add(dayLightSaving);
                    continue;
                }

                //Round same day
                if (dayLightSaving.StartDay == dayLightSaving.EndDay && dayLightSaving.EndMonth == dayLightSaving.StartMonth)
                {
                    // When start and end fall on the same day and month, the end is moved one day
                    // later. For example, start 10 March at hour 2 and end 10 March at hour 3
                    // become end 11 March at 03:00, so the period is not zero length.
                    DateTime? endDateTime = new DateTime(dayLightSaving.Year, dayLightSaving.EndMonth, dayLightSaving.EndDay, dayLightSaving.EndHour, 0, 0).AddDays(1);
                    DateTime? startDateTime = new DateTime(dayLightSaving.Year, dayLightSaving.StartMonth, dayLightSaving.StartDay, dayLightSaving.StartHour, 0, 0);
                    daylights.DaylightSavings.Add(new TimeZoneDaylightConfiglet(startDateTime, endDateTime, dayLightSaving.ZoneId, dayLightSaving.Year));
                    continue;
                }
                
                daylights.DaylightSavings.Add(dayLightSaving);
            }
            daylights.Save();

            _instance.UpdateTimeZonesFromConfiguration();
        }

        /// <summary>
        /// Rebuilds _customTimeZones and _timeZonesSettings. A zone with no saved periods is kept
        /// as parsed. Otherwise each saved period becomes one adjustment rule covering 1 January to
        /// 31 December of its year, and these rules are merged into the zone's original rules.
        /// </summary>
        private void UpdateTimeZonesFromConfiguration()
        {
            _customTimeZones.Clear();

            //Get saved daylights from configuration
            var savedDaylights = ConfigurationService.GetSection<TimeZoneDaylightConfiguration>().DaylightSavings;
            var daylightDelta = new TimeSpan(1, 0, 0);
            // Maps the operating system's local zone id to the matching Olson zone id through the
            // parser.
            _localZoneId = _olsonDatabaseParser.GetOlsonTimeZoneByStandardName(System.TimeZoneInfo.Local.Id);

            var newTimezones = new List<System.TimeZoneInfo>();

            foreach (var timeZoneInfo in _originalTimeZones)
            {
                var zoneId = timeZoneInfo.Id;
                var dayLightSettings = savedDaylights.Where(c => c.ZoneId == zoneId).ToList();
                if (dayLightSettings.Count == 0)
                {
                    //Nothing saved
                    newTimezones.Add(timeZoneInfo);
                    continue;
                }

                var daylightRules = new List<System.TimeZoneInfo.AdjustmentRule>();
                foreach (var daylightSaving in dayLightSettings.OrderBy(c => c.Year))
                {
                    // CreateFixedDateRule accepts only a time-of-day on date 0001-01-01, so only
                    // the hour from the configlet is carried here.
                    var daylightTimeStart = new DateTime(1, 1, 1, daylightSaving.StartHour, 0, 0);
                    var daylightTimeEnd = new DateTime(1, 1, 1, daylightSaving.EndHour, 0, 0);
                    try
                    {
                        System.TimeZoneInfo.AdjustmentRule newRule;
                        // An empty period yields a rule with a zero daylight delta. After merging,
                        // that year has no shift, even where the original zone observes daylight
                        // saving.
                        if (daylightSaving.IsEmpty)
                        {
                               //Empty dates
                               var daylight = System.TimeZoneInfo.TransitionTime.
                                    CreateFixedDateRule(daylightTimeStart, 1, 1);
                               var standard = System.TimeZoneInfo.TransitionTime.
                                    CreateFixedDateRule(daylightTimeEnd, 12, 31);
                               newRule = System.TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(
                                   new DateTime(daylightSaving.Year, 1, 1),
                                   new DateTime(daylightSaving.Year, 12, 31),
                                   new TimeSpan(), 
                                   daylight,
                                   standard); 
                        }
                        else
                        {
                            var daylight = System.TimeZoneInfo.TransitionTime.
                            CreateFixedDateRule(daylightTimeStart, daylightSaving.StartMonth, daylightSaving.StartDay);
                            var standard = System.TimeZoneInfo.TransitionTime.
                                CreateFixedDateRule(daylightTimeEnd, daylightSaving.EndMonth, daylightSaving.EndDay);

                            //Round day error
                            if (daylight.Day == standard.Day && daylight.Month == standard.Month)
                            {
                                var newEndDate = new DateTime(daylightSaving.Year, standard.Month, standard.Day).AddDays(1);
                                standard = System.TimeZoneInfo.TransitionTime.CreateFixedDateRule(daylightTimeEnd, newEndDate.Month, newEndDate.Day);
                            }
                            
                            //Normal daylight saving
                            newRule = System.TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(
                                                                 new DateTime(daylightSaving.Year, 1, 1),
                                                                 new DateTime(daylightSaving.Year, 12, 31),
                                                                 daylightDelta,
                                                                 daylight,
                                                                 standard); 
                        }
                        daylightRules.Add(newRule);
                    }
                    catch(Exception error)
                    {
                        // A period that cannot be turned into a rule, such as one with an invalid
                        // date, is logged and skipped, and the other years of the zone still
                        // apply.
                        ServiceLog.Error(error);
                        continue;
                    }
                }

                //Merge with original rules
                var mergedRules = new List<System.TimeZoneInfo.AdjustmentRule>(MergeRules(timeZoneInfo.GetAdjustmentRules(), daylightRules));

                try
                {
                    // CreateCustomTimeZone rejects overlapping or invalid rules. In that case the
                    // error is logged and the unmodified original zone is used instead, so every
                    // original zone stays in the list.
                    var newTZone = System.TimeZoneInfo.CreateCustomTimeZone(zoneId, timeZoneInfo.BaseUtcOffset, timeZoneInfo.DisplayName, timeZoneInfo.StandardName, timeZoneInfo.DaylightName, mergedRules.ToArray());
                    newTimezones.Add(newTZone);
                }
                catch(Exception error)
                {
                    ServiceLog.Error(error);
                    newTimezones.Add(timeZoneInfo);
                    continue;
                }
            }

            // Sorting uses only the Hours part of the offset, so zones such as +05:00 and +05:30
            // share a key and are ordered by display name.
            _customTimeZones.AddRange(newTimezones.OrderBy(z => z.BaseUtcOffset.Hours).ThenBy(z => z.DisplayName));
            //Update timeZone settings config
            _timeZonesSettings = new List<TimeZoneSettings>(_customTimeZones.Select(info => new TimeZoneSettings(info.Id, info.BaseUtcOffset, info.DisplayName)));
        }

        /// <summary>
        /// Returns the start and end dates of the database zone for the given year. Unless
        /// getFromDatabase is set, it instead returns the dates of the custom zone, paired with the
        /// database dates. An id missing from either list causes a NullReferenceException when the
        /// extension method is called.
        /// </summary>
        public static DayLightSaving GetDaylightDatesByZoneAndYear(string zoneId, int year, bool getFromDatabase = false)
        {
            Initialize();
            
            //Default
            var timeZoneInfoWithoutDaylight = _instance.GetOriginalTimeZoneById(zoneId);
            var daylightDates = timeZoneInfoWithoutDaylight.GetDaylightSavingStartEndDateForYear(year);
            var defaultSavings = new DayLightSaving(zoneId, year, daylightDates.Item1, daylightDates.Item2, daylightDates.Item1, daylightDates.Item2);

            if (getFromDatabase)
                return defaultSavings;

            //specific
            var timeZoneInfo = GetTimeZoneById(zoneId);
            var specificDaylightDates = timeZoneInfo.GetDaylightSavingStartEndDateForYear(year);
            return new DayLightSaving(zoneId, year, specificDaylightDates.Item1, specificDaylightDates.Item2, defaultSavings.StartDate, defaultSavings.EndDate);
        }

        /// <summary>
        /// Fits each saved rule into the first rule that fully contains its date range, then
        /// returns all rules ordered by DateStart. The list being searched also includes saved
        /// rules added earlier in the loop. A saved rule that no rule contains, including one that
        /// only partly overlaps a rule, is appended unchanged.
        /// </summary>
        private IEnumerable<System.TimeZoneInfo.AdjustmentRule> MergeRules(IEnumerable<System.TimeZoneInfo.AdjustmentRule> timeZoneRules, IEnumerable<System.TimeZoneInfo.AdjustmentRule> savedRules)
        {
            var originalRules = new List<System.TimeZoneInfo.AdjustmentRule>(timeZoneRules);
            foreach (var savedRule in savedRules)
            {
                //find
                var resultRule = originalRules.FirstOrDefault(r => r.DateEnd >= savedRule.DateEnd && r.DateStart <= savedRule.DateStart);
                if (resultRule != null)
                {
                    //Belongs to the block
                    if (resultRule.DateEnd == savedRule.DateEnd && resultRule.DateStart == savedRule.DateStart)
                    {
                        //Replace all
                        originalRules.Remove(resultRule);
                        originalRules.Add(savedRule);
                        continue;
                    }
                    // The saved rule closes the containing block, so the block is cut to end on
                    // the day before the saved start. The new DateTime keeps only the date part,
                    // as CreateAdjustmentRule requires.
                    if (resultRule.DateEnd == savedRule.DateEnd)
                    {
                        //Add new rule to end day 
                        var endDate = savedRule.DateStart - new TimeSpan(1, 0, 0, 0);
                        var newRule = System.TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(resultRule.DateStart, new DateTime(endDate.Year, endDate.Month, endDate.Day), resultRule.DaylightDelta, resultRule.DaylightTransitionStart, resultRule.DaylightTransitionEnd);
                        originalRules.Remove(resultRule);
                        originalRules.Add(newRule);
                        originalRules.Add(savedRule);
                        continue;
                    }
                    // The saved rule opens the containing block, so the block now starts on the
                    // day after the saved end.
                    if (resultRule.DateStart == savedRule.DateStart)
                    {
                        //Add new rule to end day 
                        var newStartDate = savedRule.DateEnd + new TimeSpan(1, 0, 0, 0);
                        var newRule = System.TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(new DateTime(newStartDate.Year, newStartDate.Month, newStartDate.Day), resultRule.DateEnd, resultRule.DaylightDelta, resultRule.DaylightTransitionStart, resultRule.DaylightTransitionEnd);
                        originalRules.Remove(resultRule);
                        originalRules.Add(savedRule);
                        originalRules.Add(newRule);
                        continue;
                    }

                    // The saved rule lies strictly inside the block, which is split in two around
                    // it. For example, a block from 2000-01-01 to 9999-12-31 with a saved 2010
                    // rule becomes 2000-01-01 to 2009-12-31, then the 2010 rule, then 2011-01-01
                    // to 9999-12-31.
                    var newEndDate = savedRule.DateStart - new TimeSpan(1, 0, 0, 0);
                    var newStartDateRule2 = savedRule.DateEnd + new TimeSpan(1, 0, 0, 0);
                    var newRule1 = System.TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(resultRule.DateStart, new DateTime(newEndDate.Year, newEndDate.Month, newEndDate.Day), resultRule.DaylightDelta, resultRule.DaylightTransitionStart, resultRule.DaylightTransitionEnd);
                    var newRule2 = System.TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(new DateTime(newStartDateRule2.Year, newStartDateRule2.Month, newStartDateRule2.Day), resultRule.DateEnd, resultRule.DaylightDelta, resultRule.DaylightTransitionStart, resultRule.DaylightTransitionEnd);
                    originalRules.Remove(resultRule);
                    originalRules.Add(newRule1);
                    originalRules.Add(savedRule);
                    originalRules.Add(newRule2);
                    continue;
                }

                //Add new
                originalRules.Add(savedRule);
            }
            return originalRules.OrderBy(r => r.DateStart);
        }

        /// <summary>
        /// Reads the configuration directly without calling Initialize. A null or empty zoneId
        /// returns the periods of all zones.
        /// </summary>
        public static IEnumerable<TimeZoneDaylightConfiglet> GetSavedDaylights(string zoneId = "")
        {
            //All zones
            var allDaylightConfig = ConfigurationService.GetSection<TimeZoneDaylightConfiguration>().DaylightSavings;
            if (string.IsNullOrEmpty(zoneId))
                return allDaylightConfig;

            //Specific
            return allDaylightConfig.Where(c => c.ZoneId == zoneId);
        }
        
        public static bool IsDaylightSavingsExists(string zoneId)
        {
            Initialize();
            var timeZone = GetTimeZoneById(zoneId);
            if (timeZone == null)
                return false;
            // Any adjustment rule counts, including the zero-delta rules built from empty saved
            // periods.
            return timeZone.GetAdjustmentRules().Count() > 0;

        }
    }
}
