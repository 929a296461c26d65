/*
 * Holds everything known about one project's data: parsed, carved and manual-evidence file
 * systems, models, device info, images and their memory ranges, infected and tagged files, and
 * analytics results. The constructor creates every collection, pre-seeds the manual-evidence,
 * analytics and carved-image entries, and wires image changes so that MemoryRanges follows the
 * memory objects the images use. Parser output enters through Add, temporary models are folded in
 * by MergeTempModels, and analytics runs are bracketed by ClearAnalytics and FinishedAnalytics.
 * Setting TimeZoneInfo shifts every model and node timestamp, and
 * RestoreOriginalTimeZoneForTimeStamps removes that shifting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

using Data.Analytics;
using Data.Device;
using Data.Fields;
using Data.Files;
using Data.Memory;
using Data.Models;

using Services.Trace;

using Utils.Types;

namespace Data.Store
{
    public class DataStore : IDisposable
    {

        public DataStore(ProjectState project)
        {
            ProjectState = project;

            ScannedFileSystems = new HashSet<FileSystem>();
            // Carved file systems start with one entry named "Images".
            CarvedFileSystems = new FileSystemCollection(this) { new FileSystem("Images") };
            ManualEvidenceFileSystems = new FileSystemCollection(this);

            ManualEvidence = new Dictionary<ManualEvidenceType, ObservableCollection<ManualEvidence>>();
            // One manual-evidence file system and one evidence list per enum value, so both follow
            // ManualEvidenceType; a value with several names counts once, under its ToString name.
            foreach (var name in Enum.GetValues(typeof (ManualEvidenceType)).Cast<ManualEvidenceType>().Distinct().Select(t => t.ToString()))
            {
                ManualEvidenceFileSystems.Add(new FileSystem(name));
            }
            foreach (ManualEvidenceType type in Enum.GetValues(typeof (ManualEvidenceType)).Cast<ManualEvidenceType>().Distinct())
            {
                ManualEvidence.Add(type, new ObservableCollection<ManualEvidence>());
            }

            FileSystems = new FileSystemCollection(this);

            InfectedFiles = new ObservableCollection<InfectedNode>();

            AnalyticsActivities = new List<AnalyticsActivity>();
            AnalyticsPhones = new List<AnalyticsActivityPhone>();
            AnalyticsEmails = new Dictionary<string, List<AnalyticsActivityEmail>>();
            AnalyticsOther = new Dictionary<ActivityType, List<AnalyticsActivityOther>>();

            // Passes the project's Guid so this collection reacts only to tag events of this
            // project.
            DataFiles = new DataFilesCollection(ProjectState.Guid);


            // Every declared ActivityType gets its list up front, so AnalyticsOther[type] can be
            // used without a key check; ClearAnalytics empties these lists but keeps the keys.
            foreach (ActivityType type in Enum.GetValues(typeof(ActivityType)))
            {
                AnalyticsOther[type] = new List<AnalyticsActivityOther>();
            }

            MemoryRanges = new MemoryRangeCollection(this);
            Images = new ImageCollection(this);
            Models = new ModelStore(this, false);
            TempModels = new ModelStore(this, true);
            DeviceInfo = new DeviceInfo(this);

            // Subscribed only after MemoryRanges and Images exist, because the handler uses both.
            Images.CollectionChanged += OnImagesCollectionChanged;
            TaggedFiles = new TaggedFiles();
        }

        private void OnImagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Replace runs both branches: old memory objects are released first, then the new
            // ones are added.
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (Image image in e.OldItems)
                {
                    // Kept while another image still uses the same memory object.
                    if (!Images.Cast<Image>().Any(i => Equals(i.Memory, image.Memory)))
                        MemoryRanges.Remove(image.Memory);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (Image image in e.NewItems)
                {
                    // The Contains check keeps each memory object once, even when several images
                    // share it.
                    if (!MemoryRanges.Contains(image.Memory))
                        MemoryRanges.Add(image.Memory);
                }
            }
        }

        public ProjectState ProjectState { get; private set; }

        #region Basic

        public override string ToString()
        {
            // The placeholders are out of argument order: {2} is the model total and {3} the node
            // total. For example, 2 file systems holding 40 nodes and 5 models read "(2 file
            // systems (40 nodes), 5 models)". Building the string enumerates every node of every
            // parsed file system.
            return string.Format("DataStore for device {0} ({1} file systems ({3} nodes), {2} models)",
                                 ProjectState.Device,
                                 FileSystems.Count,
                                 Models.Sum(m => m.Count),
                                 FileSystems.Sum(f=>f.GetAllNodes().Count())
                );
        }

        public string __repr__()
        {
            return ToString();
        }
        #endregion

        public FileSystemCollection CarvedFileSystems { get; private set; }
        public FileSystemCollection ManualEvidenceFileSystems { get; private set; }
        public Dictionary<ManualEvidenceType, ObservableCollection<ManualEvidence>> ManualEvidence { get; private set; }
        public FileSystemCollection FileSystems { get; private set; }
        public HashSet<FileSystem> ScannedFileSystems { get; private set; }

        public ObservableCollection<InfectedNode> InfectedFiles { get; private set; }
        public DataFilesCollection DataFiles { get; private set; }

        public event Action StartingComputingAnalytics;
        private void InvokeStartingComputingAnalytics()
        {
            var toRun = StartingComputingAnalytics;
            if (toRun != null)
                toRun();
        }

        public event Action FinishedComputingAnalytics;
        private void InvokeFinishedComputingAnalytics()
        {
            var toRun = FinishedComputingAnalytics;
            if (toRun != null)
                toRun();
        }
        public List<AnalyticsActivity> AnalyticsActivities { get; private set; }
        public List<AnalyticsActivityPhone> AnalyticsPhones { get; private set; }
        public Dictionary<string, List<AnalyticsActivityEmail>> AnalyticsEmails { get; private set; }
        public Dictionary<ActivityType, List<AnalyticsActivityOther>> AnalyticsOther { get; private set; }

        #region Collections
        public MemoryRangeCollection MemoryRanges { get; private set; }
        public ImageCollection Images { get; private set; }
        public ITaggedFiles TaggedFiles { get; private set; }

        public ModelStore Models { get; private set; }
        public ModelStore TempModels { get; private set; }
        public DeviceInfo DeviceInfo { get; private set; }

        #endregion

        /// <summary>
        /// The UTC offset of the chosen time zone; zero while none is chosen.
        /// </summary>
        public TimeSpan UtcTimeOffset
        {
            // BaseUtcOffset is the zone's standard offset, so this value ignores daylight saving
            // even when EnableDaylightSavings is set.
            get { return _timeZoneInfo != null ? _timeZoneInfo.BaseUtcOffset : TimeSpan.Zero; }
        }

        #region Shifting time stamps

        /// <summary>
        /// Read only while timestamps are being shifted; changing it has no effect until the next
        /// shift.
        /// </summary>
        public bool EnableDaylightSavings { get; set; }

        private TimeZoneInfo _timeZoneInfo;
        public TimeZoneInfo TimeZoneInfo
        {
            get { return _timeZoneInfo; }
            set
            {
                // The zone is stored before shifting because the shift reads the field. Assigning
                // null stores null and shifts nothing, so undo a shift with
                // RestoreOriginalTimeZoneForTimeStamps, which returns early once the zone is null.
                _timeZoneInfo = value;
                ShiftAllTimeStampsToTimeZone();
            }
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the tracked memory objects are disposed here; the other collections are
                // left as they are.
                foreach(MemoryNode memoryStream in MemoryRanges)
                {
                    memoryStream.Dispose();
                }
                TraceService.Trace(TraceLevel.Info, "Removing DS.");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Lazily yields parsed, then carved, then manual-evidence file systems; ScannedFileSystems
        /// is not included.
        /// </summary>
        public IEnumerable<FileSystem> GetAllFileSystems()
        {
            foreach(var fileSystem in FileSystems)
            {
                yield return fileSystem;
            }
            foreach(var fileSystem in CarvedFileSystems)
            {
                yield return fileSystem;
            }
            foreach (var fileSystem in ManualEvidenceFileSystems)
            {
                yield return fileSystem;
            }
        }

        public void MergeTempModels()
        {
            // Merge must run before the clear, since clearing first would merge empty collections.
            // The temp collections are emptied but kept, so TempModels is ready for the next
            // batch.
            Models.Merge(TempModels);

            foreach(var collection in TempModels)
            {
                collection.Clear();
            }
        }

        public void ClearAnalytics()
        {
            // Listeners are told a run is starting before the results are emptied.
            InvokeStartingComputingAnalytics();
            AnalyticsActivities.Clear();
            AnalyticsPhones.Clear();
            // Email results lose their keys, while AnalyticsOther below keeps one list per
            // activity type and only empties each list.
            AnalyticsEmails.Clear();

            foreach (var kv in AnalyticsOther)
            {
                kv.Value.Clear();
            }
        }

        public void FinishedAnalytics()
        {
            // Ends the analytics run that ClearAnalytics started.
            InvokeFinishedComputingAnalytics();    
        }

        public void Add(ParserResults pr)
        {
            // Adds the models, device info fields and file systems of one parse result, in that
            // order.
            Models.AddRange(pr.Models);
            DeviceInfo.AddRange(pr.DeviceInfoFields);
            FileSystems.AddRange(pr.FileSystems);
        }

        public void ShiftAllTimeStampsToTimeZone()
        {
            // Nothing is shifted while no zone is chosen; otherwise the model walk above covers
            // every TimeStamp value of every field with content.
            if (_timeZoneInfo == null) return;

            // Models
            foreach (IModelCollection modelCollection in Models)
                foreach (Model model in modelCollection.OfType<Model>())
                    foreach (IField field in model.GetFieldsOfType<TimeStamp>(true))
                        if (field != null && field.HasContent)
                            foreach (TimeStamp value in field.GetValues<TimeStamp>(false))
                                value.ShiftToTimeZone(TimeZoneInfo, EnableDaylightSavings);

            // Nodes
            foreach (FileSystem fileSystem in GetAllFileSystems())
                foreach (Node node in fileSystem.GetAllNodes())
                {
                    // Access, creation and modify times are each shifted only when set, and each
                    // shifted property raises its own refresh so views reload just that value.
                    if (node.AccessTime != null)
                    {
                        node.AccessTime.ShiftToTimeZone(_timeZoneInfo, EnableDaylightSavings);
                        node.RaiseRefreshValue("AccessTime");
                    }
                    if (node.CreationTime != null)
                    {
                        node.CreationTime.ShiftToTimeZone(_timeZoneInfo, EnableDaylightSavings);
                        node.RaiseRefreshValue("CreationTime");
                    }
                    if (node.ModifyTime != null)
                    {
                        node.ModifyTime.ShiftToTimeZone(_timeZoneInfo, EnableDaylightSavings);
                        node.RaiseRefreshValue("ModifyTime");
                    }
                }
        }

        public void RestoreOriginalTimeZoneForTimeStamps()
        {
            if (_timeZoneInfo == null) return;

            // The zone is cleared before the values are reset, so UtcTimeOffset already reads zero
            // and a later shift call does nothing until a new zone is set.
            _timeZoneInfo = null;

            // Models
            foreach (IModelCollection modelCollection in Models)
                foreach (Model model in modelCollection.OfType<Model>())
                    foreach (IField field in model.GetFieldsOfType<TimeStamp>(true))
                        if (field != null && field.HasContent)
                            foreach (TimeStamp value in field.GetValues<TimeStamp>(false))
                                value.DeleteShifting();

            // Nodes
            foreach (FileSystem fileSystem in GetAllFileSystems())
                foreach (Node node in fileSystem.GetAllNodes())
                {
                    // Mirrors the shift loop, calling DeleteShifting on every non-null node time
                    // and raising the same refresh names.
                    if (node.AccessTime != null)
                    {
                        node.AccessTime.DeleteShifting();
                        node.RaiseRefreshValue("AccessTime");
                    }
                    if (node.CreationTime != null)
                    {
                        node.CreationTime.DeleteShifting();
                        node.RaiseRefreshValue("CreationTime");
                    }
                    if (node.ModifyTime != null)
                    {
                        node.ModifyTime.DeleteShifting();
                        node.RaiseRefreshValue("ModifyTime");
                    }
                }
        }
    }
}
