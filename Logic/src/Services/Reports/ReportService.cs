/*
 * Registers report types and builds the groups of case data that a report set is made from. It
 * also remembers the values typed into case information fields. GetReportSet and
 * GetReportSetForUfdr collect groups from device info, models, tagged files, carved images, the
 * timeline, analytics and infected files. Each group holds the items the shared exclusion manager
 * does not exclude, plus a total and a deleted count taken from the unfiltered source. Some groups
 * copy their filtered items into a list when they are built, while others hand on the lazy Where
 * filter itself. Exclusions made through ExclusionManager or IsExcluded therefore shape the groups
 * built afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Resources;
using Data;
using Data.Analytics;
using Data.Core;
using Data.Device;
using Data.Files;
using Data.Models;
using Data.Store;
using Interfaces;
using Interfaces.Services;
using ReportBase;
using ReportSet = ReportBase.ReportSet;
using Services.Logger;
using ViewModels;

namespace Logic.Services.Reports
{
	public class ReportService :IReportExclusionService
	{
		#region Variables

		/// <summary>
		/// Item-count limits for each output format, exposed through LimitHtml, LimitWord and
		/// LimitPdf; nothing in this class checks counts against them.
		/// </summary>
		private const int WarningCountLimitHtml = 10000;
		private const int WarningCountLimitDoc = 10000;
		private const int WarningCountLimitPdf = 1000;

		/// <summary>
		/// Maps each report's info attribute to its concrete report type; Add keeps the first type
		/// registered for a key and ignores later ones.
		/// </summary>
		private readonly Dictionary<ReportInfoAttribute, Type> _items = new Dictionary<ReportInfoAttribute, Type>();
		/// <summary>
		/// Shared by every group builder below and by IsExcluded; it is constructed with true, the
		/// bookmark manager with false.
		/// </summary>
		private readonly ExclusionManager _exclusionManager = new ExclusionManager(true);
		/// <summary>
		/// Backs IsBookmarked, so an id this manager reports as excluded counts as bookmarked.
		/// </summary>
		private readonly ExclusionManager _entityFavoritesManager = new ExclusionManager(false);
		/// <summary>
		/// Per field name, the values entered before, most recent first; filled by SaveEnteredValue
		/// and read by LoadEnteredValues.
		/// </summary>
		private readonly Dictionary<string, List<string>> _savedValues = new Dictionary<string, List<string>>();
		#endregion

		#region .ctor
		#endregion
		#region IReportService Members
		public int LimitHtml { get { return WarningCountLimitHtml; } }
		public int LimitWord { get { return WarningCountLimitDoc; } }
	    public int LimitPdf { get { return WarningCountLimitPdf; } }
		public ExclusionManager ExclusionManager
		{
			get
			{
				return _exclusionManager;
			}
		}
	    public ExclusionManager EntityFavoritesManager
		{
			get
			{
				return _entityFavoritesManager;
			}
		}

		public Type CurrentReportType { get; private set; }

		/// <summary>
		/// Throws KeyNotFoundException for an unregistered key; otherwise records the type in
		/// CurrentReportType and creates a new instance through its public parameterless
		/// constructor on each call.
		/// </summary>
		public Report GetReport(ReportInfoAttribute key)
		{
		    Type type = _items[key];
		    CurrentReportType = type;
		    return (Report)Activator.CreateInstance(type);
		}

		public Type GetReportType(ReportInfoAttribute key)
		{
			return _items[key];
		}

		/// <summary>
		/// A second registration under an equal attribute is silently dropped, so the earlier type
		/// stays in use.
		/// </summary>
		public void Add(Type type, ReportInfoAttribute reportInfoAttribute)
		{
			if (!_items.ContainsKey(reportInfoAttribute))
			{
				_items.Add(reportInfoAttribute, type);
			}
		}

		public IEnumerable<ReportInfoAttribute> Items
		{
			get
			{
				return _items.Keys;
			}
		}

		/// <summary>
		/// The full group list, in the order and with the empty-group filtering laid down in
		/// GenerateGroups.
		/// </summary>
		public ReportSet.Set GetReportSet(ProjectState projectState)
		{
			return new ReportSet.Set(projectState, GenerateGroups(projectState));
		}
        /// <summary>
        /// Unlike GetReportSet, this adds no timeline or analytics groups, drops no empty groups
        /// and leaves tagged, carved and other groups unsorted; withoutDataFiles leaves out only
        /// the tagged-file groups.
        /// </summary>
        public ReportSet.Set GetReportSetForUfdr(ProjectState projectState, bool withoutDataFiles = false)
        {
            return new ReportSet.Set(projectState, GenerateGroupsForUfdr(projectState, withoutDataFiles));
        }
	    /// <summary>
	    /// Returns the larger of a tag-based and a model-based figure. For example, an active tag
	    /// of 30 characters gives 55, and an active MMS group gives 56, so the result is 56. With
	    /// no tags and no models the result is 28. A null set returns 0, and any exception is
	    /// logged and also returns 0.
	    /// </summary>
	    public int MaxInternalPathLength(ReportSet.Set set)
		{
            try
            {
                if (set == null)
                    return 0;

                // Null when there are no active tagged groups; otherwise the distinct tag names
                // across all nodes of those groups.
                var taggedFiles = set.ActiveTaggedNodeGroups.Count() == 0 ? null
                                                                         : set.ActiveTaggedNodeGroups
																		 .SelectMany(g => g)
																		 .SelectMany(i => i.Tags).Distinct();

                // Longest tag length plus 25, but never below 49. An 8-character tag gives 33,
                // which is raised to 49; with no tags the figure is 28.
                int maxTagLength = taggedFiles == null
                                ? 28
                                : taggedFiles.Any()
                                    ? Math.Max(taggedFiles.Max(d => d.Length) + 25, 49)
                                    : 28;

                // Only active model groups count, grouped by their item type.
                var modelGroups = set.ModelGroups.Where(g => g.Active).GroupBy(i => i.Type);

                // MMS or Email beats Chat, so any active MMS or Email group yields 56 even when
                // Chat is also present.
                int maxModelLength = modelGroups.Any(g => g.Key == typeof (MMS) ||
                                                          g.Key == typeof (Data.Models.Email))
                                         ? 56
                                         : modelGroups.Any(g => g.Key == typeof (Chat))
                                               ? 50
                                               : 28;
                return Math.Max(maxModelLength, maxTagLength);
            }
            catch (Exception e)
            {
                ServiceLog.Error(string.Format("{0} error: {1}", "MaxInternalPathLength(set)", e), new object[0]);
                return 0;
            }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The first OrderBy sorts device-info and model groups together by name. Each later
		/// Where(Count &gt; 0) applies to everything concatenated so far, so empty device, model
		/// and tagged groups are dropped. The timeline group is appended after that filter and
		/// stays even when empty.
		/// </summary>
		private IEnumerable<ReportSet.ISetGroup> GenerateGroups(ProjectState projectState)
		{
			return
                GenerateDeviceInfoGroups(projectState)
				.Concat(GenerateModelGroups(projectState)).OrderBy(g => g.Name)
				.Concat(GenerateTaggedFilesGroups(projectState).OrderBy(g => g.Name))
				.Where(g => g.Count > 0)
				.Concat(GenerateCarvedFilesGroups(projectState).OrderBy(g => g.Name))
				.Where(g => g.Count > 0)
                .Concat(GenerateTimeLinesGroups(projectState))
                .Concat(GenerateAnalyticsGroups(projectState).OrderBy(g => g.Name).Where(g => g.Count > 0))
                .Concat(GenerateOtherGroups(projectState).OrderBy(g => g.Name).Where(g => g.Count > 0));
		}
        /// <summary>
        /// An iterator, so each generator runs only as the caller enumerates, and again on every
        /// new enumeration.
        /// </summary>
        private IEnumerable<ReportSet.ISetGroup> GenerateGroupsForUfdr(ProjectState projectState, bool withoutDataFiles)
        {
            foreach (var group in GenerateDeviceInfoGroups(projectState))
            {
                yield return group;
            }
                
            foreach (var group in GenerateModelGroups(projectState).OrderBy(g => g.Name))
            {
                yield return group;
            }
                
            if (!withoutDataFiles)
            {
                foreach (var group in GenerateTaggedFilesGroups(projectState))
                {
                    yield return group;
                }
                
            }
            foreach (var group in GenerateCarvedFilesGroups(projectState))
            {
                yield return group;
            }

            foreach (var group in GenerateOtherGroups(projectState))
            {
                yield return group;
            }
        }

        /// <summary>
        /// Every group's total is the unfiltered count. The email activities are flattened from the
        /// dictionary's value lists before filtering and counting. The three "other" groups read
        /// AnalyticsOther by activity type.
        /// </summary>
        private IEnumerable<ReportSet.ISetGroup> GenerateAnalyticsGroups(ProjectState projectState)
        {
            yield return new ReportSet.SetGroup<AnalyticsActivity>(ResourceService.GetString("ActivityAnalytics"),
                                                                   projectState.DataStore.AnalyticsActivities.Where(
                                                                       a =>
                                                                       !ExclusionManager.IsExcluded(a.ID)),
                                                                   projectState.DataStore.AnalyticsActivities.Count);
            yield return new ReportSet.SetGroup<AnalyticsActivityPhone>(ResourceService.GetString("AnalyticsPhones"),
                                                                        projectState.DataStore.AnalyticsPhones.Where(
                                                                            a =>
                                                                            !ExclusionManager.IsExcluded(a.ID)),
																		projectState.DataStore.AnalyticsPhones.Count);
            yield return new ReportSet.SetGroup<AnalyticsActivityEmail>(ResourceService.GetString("AnalyticsEmails"),
                                                                        projectState.DataStore.AnalyticsEmails.Values.
                                                                            SelectMany(v => v).Where(
                                                                                a =>
                                                                                !ExclusionManager.IsExcluded(a.ID)),
																		projectState.DataStore.AnalyticsEmails.Values.SelectMany(v => v).Count());
            yield return new ReportSet.SetGroup<AnalyticsActivityWhatsApp>(
                "{0} WhatsApp".FormatWith(ResourceService.GetString("GlobalAnalytics")),
                projectState.DataStore.AnalyticsOther[ActivityType.WhatsApp].Where(
                    a => !ExclusionManager.IsExcluded(a.ID)),
                projectState.DataStore.AnalyticsOther[ActivityType.WhatsApp].Count());
            yield return new ReportSet.SetGroup<AnalyticsActivityBlackBerryMessenger>(
                "{0} {1}".FormatWith(ResourceService.GetString("GlobalAnalytics"),
                                                    ResourceService.GetString("GlobalBlackBerryMessenger")),
																		projectState.DataStore.AnalyticsOther[ActivityType.BlackBerryMessenger].Where(
																		a => !ExclusionManager.IsExcluded(a.ID)),
																		projectState.DataStore.AnalyticsOther[ActivityType.BlackBerryMessenger].Count());
            yield return new ReportSet.SetGroup<AnalyticsActivitySkype>(
                "{0} Skype".FormatWith(ResourceService.GetString("GlobalAnalytics")),
                projectState.DataStore.AnalyticsOther[ActivityType.Skype].Where(
                    a => !ExclusionManager.IsExcluded(a.ID)),
                projectState.DataStore.AnalyticsOther[ActivityType.Skype].Count());
        }

        /// <summary>
        /// Yields its single group only when at least one file system was scanned.
        /// </summary>
        private IEnumerable<ReportSet.ISetGroup> GenerateOtherGroups(ProjectState projectState)
        {
            if (projectState.DataStore.ScannedFileSystems.Any())
			{
				// Select is lazy, so new InfectedExportedNode wrappers are made each time the
				// sequence is enumerated, both for Count and for the filtered items.
				var infectedExportedNodes = projectState.DataStore.InfectedFiles.Select(f => new InfectedExportedNode(f));
				yield return new ReportSet.SetGroup<InfectedExportedNode>(
					ResourceService.GetString("MalwareScannerInfectedFiles"),
					infectedExportedNodes.Where(a => !ExclusionManager.IsExcluded(a.InfectedNode.Id)),
                    infectedExportedNodes.Count());
			}
		}
        /// <summary>
        /// One group per model collection. Exclusion is checked on the item object itself, not on
        /// an id.
        /// </summary>
        private IEnumerable<ReportSet.ISetGroup> GenerateModelGroups(ProjectState projectState)
		{
			foreach (var c in projectState.DataStore.Models)
			{
				string pluralName = ViewModelService.GetPluralName(c.ModelType);                
                var originalItems = c.Cast<object>();
			    var items = originalItems.Where(o => !ExclusionManager.IsExcluded(o));
			    ReportSet.ISetGroup group = GetModelGroup(pluralName, c.ModelType, originalItems, items);
				if (c.ModelType == typeof (CarvedString))
				{
					// Carved strings still get a group, but it starts inactive.
					group.Active = false;
				}
			    yield return group;      
			}
		}

		private IEnumerable<ReportSet.ISetGroup> GenerateTaggedFilesGroups(ProjectState projectState)
		{
			foreach (var tag in projectState.DataStore.TaggedFiles)
			{
				string name = tag.Name;
			    // Copied into a list now, so later exclusion changes do not alter this group; the
			    // total and deleted counts come from the whole tag.
			    var cachedList = new List<Node>(tag.Where(n => !ExclusionManager.IsExcluded(n.Id)));
				yield return new ReportSet.TaggedNodeGroup(name, cachedList, tag.Count(), tag.Count(n => n.Deleted == DeletedState.Deleted));
			}
		}

		private IEnumerable<ReportSet.ISetGroup> GenerateCarvedFilesGroups(ProjectState projectState)
		{
		    // Only the carved file system named "Images" is used, and other carved systems are
		    // ignored.
		    if (projectState.DataStore.CarvedFileSystems.Any(sfs => sfs.Name == "Images"))
		    {
                var images = projectState.DataStore.CarvedFileSystems["Images"].Children;
                var cachedList = new List<Node>(images.Where(n => !ExclusionManager.IsExcluded(n.Id)));
                // No group is produced when every image is excluded. IsCarved marks the group as
                // carved rather than tagged.
                if (cachedList.Count() != 0)
                {
                    ReportSet.TaggedNodeGroup group = new ReportSet.TaggedNodeGroup(
                          ResourceService.GetString("GlobalCarvedImages"),
                          cachedList, images.Count(), images.Count(n => n.Deleted == DeletedState.Deleted));
                    group.IsCarved = true;
                    yield return group;
                }
		    }
		}

	    /// <summary>
	    /// The examiner's manual evidence, a group per kind (camera, phone), media type and model
	    /// type, in that order; excluded files are left out, and kinds without evidence give no
	    /// group.
	    /// </summary>
	    public IEnumerable<ReportSet.ManualEvidenceGroup> GenerateManualEvidenceGroups(ProjectState projectState)
	    {
	        var groups = new List<ReportSet.ManualEvidenceGroup>();
	        if (projectState.DataStore.ManualEvidence == null)
	            return groups;

	        foreach (var evidenceOfType in projectState.DataStore.ManualEvidence.OrderBy(p => p.Key))
	        {
	            // A kind whose evidence list is null is skipped without a group.
	            if (evidenceOfType.Value == null)
	                continue;
	            // Evidence without a node is dropped along with excluded nodes. A null model type
	            // sorts as an empty name, so it comes before named model types of the same file
	            // type.
	            var byMedia = evidenceOfType.Value
	                .Where(e => e.Node != null && !ExclusionManager.IsExcluded(e.Node.Id))
	                .GroupBy(e => new { e.FileType, e.ModelType })
	                .OrderBy(g => g.Key.FileType)
	                .ThenBy(g => g.Key.ModelType == null ? string.Empty : g.Key.ModelType.Name);
	            foreach (var media in byMedia)
	            {
	                groups.Add(new ReportSet.ManualEvidenceGroup(projectState, evidenceOfType.Key, media.Key.FileType, media.Key.ModelType,
	                                                             media.Select(e => new ManualEvidenceExportedNode(e)).ToList()));
	            }
	        }
	        return groups;
	    }

	    /// <summary>
	    /// Starts in bookmark-id order. Unless defaultSortings is set, only the first saved sort
	    /// description for EntityBookmark is applied, and only if its property exists. Its order is
	    /// compared case-insensitively with "ascending", and anything else sorts descending.
	    /// OrderBy is stable, so bookmarks with equal sort keys keep their bookmark-id order.
	    /// </summary>
	    public ReportSet.ISetGroup GenerateEntityBookmarksGroups(ProjectState projectState, bool defaultSortings = false)
	    {
            //Selecting to ordering
	        var entities = projectState.EntityBookmarks.OrderBy(b => b.BookmarkId);
	        if (!defaultSortings)
	        {
	               var reportSortDesc = SortManager.GetReportSortDescriptions(projectState.Guid, typeof(EntityBookmark), null, "EntityBookmark");
	            if (reportSortDesc!=null && reportSortDesc.Count() > 0)
	            {
	                string propertyName = reportSortDesc[0].PropertyName;
                    if (SortManager.MultiplePropertyExists(typeof(EntityBookmark), propertyName))
	                {
	                    entities = reportSortDesc[0].SortOrder.ToLower() == "ascending" 
                            ? entities.OrderBy(m => SortManager.OrderByMultiLevelProperty(propertyName, m)) 
                            : entities.OrderByDescending(m => SortManager.OrderByMultiLevelProperty(propertyName, m));
	                }
	            }
	        }

	        // Filtered through the exclusion manager, not the bookmark manager, while the total
	        // counts all bookmarks.
	        var band1List = new List<EntityBookmark>();
            band1List.AddRange(entities.Where(mdf => !ExclusionManager.IsExcluded(mdf.Id)));

            return new ReportSet.SetGroup<EntityBookmark>(
                "entity",
                band1List,
                entities.Count());
	    }

        /// <summary>
        /// A collection of TimeLineModel contributes its items whose IsTimeModel is set. Otherwise,
        /// a collection of ISupportTimeLine contributes every element's TimeLineItems. Any other
        /// collection contributes nothing.
        /// </summary>
        public IEnumerable<ReportSet.ISetGroup> GenerateTimeLinesGroups(ProjectState projectState)
        {
            string name = ResourceService.GetString("WpfTreeViewTimeLine");
            var items = new List<Model>();
            foreach (var collection in projectState.DataStore.Models.ModelCollections)
			{
                var timeModels = collection as IEnumerable<TimeLineModel>;
                if (timeModels != null)
                {
                    items.AddRange(timeModels.Where(timeLine => timeLine.IsTimeModel));
                }
                else
                {
                    var supportModels = collection as IEnumerable<ISupportTimeLine>;
                    if (supportModels != null)
                    {
                        foreach (var supportModel in supportModels)
                        {
                            items.AddRange(supportModel.TimeLineItems);
                        }
                    }
                }
			}

            // The total and deleted counts cover all gathered items, while the filter on the items
            // stays lazy.
            var group = new ReportSet.SetGroup<TimeLineModel>(name, items.Where(mdf => !ExclusionManager.IsExcluded(mdf.Id)), items.Count(), items.Count(t => t.Deleted == DeletedState.Deleted));
            // The timeline group is always yielded but starts inactive.
            group.Active = false;
            yield return group;
        }

        /// <summary>
        /// Always yields exactly one group of device info fields, even when every field is
        /// excluded.
        /// </summary>
        private IEnumerable<ReportSet.ISetGroup> GenerateDeviceInfoGroups(ProjectState projectState)
		{
            DeviceInfo items = projectState.DataStore.DeviceInfo;
            var fields = new List<MetaDataField>();
            fields.AddRange(items.Where(mdf => !ExclusionManager.IsExcluded(mdf.Id)));
            string name = ResourceService.GetString("DataCoreMetaDataFieldPlural");
            var cachedList = fields;
            int total = items.Count();
            DeviceInfo projecInfoFieldstItems = items;
            yield return new ReportSet.SetGroup<MetaDataField>(name,
                    cachedList, total,
                    projecInfoFieldstItems.Count(mdf => mdf.Deleted == DeletedState.Deleted));
        }

		/// <summary>
		/// Builds SetGroup of the runtime model type by reflection, so the group's generic argument
		/// matches the collection. Any item that is not a Model throws InvalidCastException. The
		/// constructor receives the name, the copied filtered list, the total and the deleted
		/// count, in that order.
		/// </summary>
		public static ReportSet.ISetGroup GetModelGroup(string name, Type type, IEnumerable<object> originalItems, IEnumerable<object> items)
		{
			Type isg = typeof(ReportSet.SetGroup<>).MakeGenericType(type);
            List<Model> cachedList = new List<Model>();
            cachedList.AddRange(items.Cast<Model>());
			return (ReportSet.ISetGroup)Activator.CreateInstance(
				isg, name,
                cachedList,
                originalItems.Count(), originalItems.Cast<Model>().Count(m => m.Deleted == DeletedState.Deleted));
		}

        /// <summary>
        /// The project's case information as a report's additional fields. Each field is offered
        /// the values entered before, and its value is kept among them.
        /// </summary>
        public IEnumerable<AdditionalField> GetCaseInformationFields(ProjectState project)
        {
            // Per field, the steps run in this order: load the history, which sets Value to the
            // newest entry; overwrite Value with the default; then save it, which moves the
            // default to the front of the history.
            var fields = new List<AdditionalField>();
            foreach (var c in project.CaseInformationFields)
            {
                var field = new AdditionalField(c.Name, null) { IsSystem = c.IsSystem, Required = c.Required, FieldType = c.FieldType, MultipleLines = c.MultipleLines };
                LoadEnteredValues(field);
                field.Value = c.DefaultValue;
                SaveEnteredValue(field);
                fields.Add(field);
            }
            return fields;
        }

        /// <summary>
        /// For a known name, the value is moved or inserted to the front without duplicating it;
        /// for example, history [a, b] saving b becomes [b, a]. A null history is replaced by a
        /// list holding just the value.
        /// </summary>
        public void SaveEnteredValue(AdditionalField field)
        {
            string name = field.Name;
            string value = field.Value;
            if (_savedValues.ContainsKey(name))
            {
                if (_savedValues[name] == null)
                {
                    _savedValues[name] = new List<string> { value };
                }
                else
                {
                    if(_savedValues[name].Contains(value))
                    {
                        _savedValues[name].Remove(value);
                    }
                    _savedValues[name].Insert(0, value);
                }
            }
            else
            {
                // A name seen for the first time is recorded only when the field does not hold its
                // default value.
                if(!field.IsDefaultValue)
                {
                    _savedValues.Add(name, new List<string> { value });
                }
            }
        }

        /// <summary>
        /// Does nothing for a field without history. Otherwise the history is appended to
        /// EnteredValues, and a non-empty current value is moved to the front. Value then becomes
        /// the entry that was first before that move. For example, an empty list, history [x, y]
        /// and Value y give [y, x] with Value x.
        /// </summary>
        public void LoadEnteredValues(AdditionalField field)
        {
            List<string> values;
            if (_savedValues.TryGetValue(field.Name, out values))
            {
                if (field.EnteredValues == null)
                {
                    field.EnteredValues = new ObservableCollection<string>();
                }
                foreach (var item in values)
                {
                    field.EnteredValues.Add(item);
                }

                string value = field.Value;
                string firstValue = field.EnteredValues.First();
                if (!string.IsNullOrEmpty(value))
                {
                    if (field.EnteredValues.Contains(value))
                    {
                        field.EnteredValues.Remove(value);
                    }
                    field.EnteredValues.Insert(0, value);
                }
                field.Value = firstValue;
            }
        }

        /// <summary>
        /// Both overloads read the same exclusion manager that filters every group above.
        /// </summary>
        public bool IsExcluded(Guid id)
	    {
	        return _exclusionManager.IsExcluded(id);
	    }

	    public bool IsExcluded(object obj)
	    {
	        return _exclusionManager.IsExcluded(obj);
	    }


        /// <summary>
        /// Backed by the bookmark manager, so bookmarked here means that manager reports the id as
        /// excluded.
        /// </summary>
        public bool IsBookmarked(Guid id)
		{
			return _entityFavoritesManager.IsExcluded(id);
		}

		public bool IsBookmarked(object obj)
		{
			return _entityFavoritesManager.IsExcluded(obj);
		}

	    #endregion
	}
}
