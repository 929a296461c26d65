/*
 * Saves and restores user work around a loaded project. Each session file holds a version header
 * followed by a BinaryFormatter-serialized Session, and the Restore methods copy parts of a loaded
 * Session back into a ProjectState. Saved entities are found again in one of two ways: by their
 * position in the store's collections (RestoreFavoritedIndexes, RestoreExcludedIndexes,
 * RestoreTranslations), or by saved entity keys (RestoreExcludedKeys, RestoreTranslationsByKeys).
 * In the key-based path, handlers bucket the project's entities by key hash and collect (saved
 * info, entity id) pairs into one shared list before exclusion or favorite flags are applied. For
 * crash recovery, SaveCrashedSession names each file after an MD5 hex of the lowercased dump path
 * and records the paths in CrashInfoConfiguration, which RecoveryFiles and TryLoadSession read
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Security;
using System.Threading;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data;
using Data.Analytics;
using Data.Core;
using Data.EntityKey;
using Data.Fields;
using Data.Files;
using Data.Memory;
using Data.Models;
using Data.Models.LocationModels;
using Data.Reporting;
using Data.Store;
using Services;
using Services.Application;
using Services.Configuration;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using Services.Translation;
using Utils;
using Utils.Collections;
using Utils.Types;
using Logic.Services.Project;
using Logic.Services.TimeZone;
using Logic.Services.Reports;
using Logic.Services.WatchLists;

namespace Logic.Sessions
{
	/// <summary>
	/// All members are static. The only state held here is the shared MD5 instance; project state
	/// is passed into each call.
	/// </summary>
	public class SessionManager
	{
		#region Members

		/// <summary>
		/// Accepted header value when a file begins with a boxed int instead of a version string.
		/// SaveSession writes the string form, so this value is compared only for files whose first
		/// object is an int.
		/// </summary>
		private const int VERSION = 1;
		/// <summary>
		/// Appended by GetSessionFullPath. TryLoadSession searches with the literal pattern
		/// "*.pas", so both must name the same extension for crash sessions to be found again.
		/// </summary>
		private const string EXTENSION = "pas";
		/// <summary>
		/// Shared by every GetPathMd5 call; created once when the class is first used.
		/// </summary>
		private static readonly MD5 _md5 = MD5.Create();

		#endregion

		#region Public Methods

		#region Load From File

		/// <summary>
		/// Returns the deserialized Session, or null when the header is rejected, the body cannot
		/// be read as a Session, or opening or reading the file throws. Only the exception path
		/// shows the generic load error. A rejected newer version shows its own message from
		/// CheckVersion, and a body that fails inside DeserializeSession is only traced and logged.
		/// </summary>
		public static Session LoadSession(string fileName, ProjectState projectState)
		{
			TraceService.Trace(TraceLevel.Info, "Loading session from " + fileName);
			Stream stream = null;
			Session session = null;
			try
			{
				// The same formatter, with its binder, reads both the header and the body, so type
				// resolution for both goes through SessionDeserializationBinder.
				var formatter = new BinaryFormatter { Binder = new SessionDeserializationBinder() };
				stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				// CheckVersion reads the first serialized object, which leaves the stream
				// positioned at the Session object. The body read below depends on this call
				// happening first.
				if (!CheckVersion(stream,formatter))
				{
					return null;
				}
				// The body is read through the delegate's BeginInvoke on a thread-pool thread,
				// while this thread polls IsCompleted with 1 ms sleeps. LoadSession therefore
				// still does not return until deserialization finishes.
				AsyncCaller worker = DeserializeSession;
				var callbackResult =
					worker.BeginInvoke(stream, formatter, null, null);
				while (!callbackResult.IsCompleted)
				{
					Thread.Sleep(1);
				}
				if (callbackResult.IsCompleted)
				{
					// EndInvoke hands back DeserializeSession's return value, which is null when
					// that method caught its own exception.
					session = (Session)worker.EndInvoke(callbackResult);
				}
			}
			catch (Exception e)
			{
				// Reached for failures outside DeserializeSession: a missing or locked file, a
				// header that is neither string nor int (the cast in CheckVersion throws), or an
				// unparseable version string. In these cases session stays null.
				TraceService.Trace(TraceLevel.Error, e.Message);
				ServiceLog.Error(e);
				MessageService.Show(
					ResourceService.GetString("LoadSessionErrorCommonContent"),
					ResourceService.GetString("LoadSessionError"),
					MessageInput.Ok,
					MessageType.Error);
			}
			finally
			{
				// The finally block also runs on the early return after a rejected header, so the
				// file handle is released on every path.
				if (stream != null)
				{
					stream.Close();
				}
			}
			return session;			
		}

		private static bool CheckVersion(Stream stream, IFormatter formatter)
		{
			object obj = formatter.Deserialize(stream);
			var strVersion = obj as string;
			Version version;
			if (strVersion == null)
			{
				// Unboxing succeeds only for a boxed int; a null header or any other type throws
				// here and is handled by LoadSession's catch.
				var intVersion = (int)obj;
				if (intVersion != VERSION)
				{
					TraceService.Trace(TraceLevel.Error, ("invalid serialization version.. aborting session load"));
					return false;
				}
			}
			else
			{
				// Version.Parse throws on a malformed string, which also ends in LoadSession's
				// catch and its error message.
				version = Version.Parse(strVersion);
				TraceService.Trace(TraceLevel.Info, "Session version: " + version);
				// Versions compare component by component (major, minor, build, revision), so only
				// a strictly newer file version is refused.
				if (version > Assembly.GetEntryAssembly().GetName().Version)
				{
					MessageService.Show(ResourceService.GetString("LoadSessionOldVersionWarning"), ResourceService.GetString("LoadSessionError"), MessageInput.Ok, MessageType.Error);
					TraceService.Trace(TraceLevel.Error, "invalid serialization version.. aborting session load");
					return false;
				}
			}							
			return true;
		}

		/// <summary>
		/// Runs on the worker thread. It swallows any failure, including a body that is not a
		/// Session (the cast throws inside the try), reports it only through trace and the service
		/// log, and returns null.
		/// </summary>
		private static Session DeserializeSession(Stream stream, IFormatter formatter)
		{
			try
			{
				return (Session)formatter.Deserialize(stream);
			}
			catch (Exception e)
			{
				TraceService.Trace(TraceLevel.Error, e.Message);
				ServiceLog.Error(e);
				return null;
			}
		}

		/// <summary>
		/// The signature mirrors DeserializeSession so LoadSession can call it through BeginInvoke
		/// and EndInvoke.
		/// </summary>
		public delegate Session AsyncCaller(Stream stream, IFormatter formatter);
		#endregion

		/// <summary>
		/// Returns a dictionary where key is dump file name and value is session file (if exists)
		/// </summary>
		public static IEnumerable<KeyValuePair<string, Session>> RecoveryFiles
		{
			// Lazy: nothing runs until enumeration, and each enumeration rereads the configuration
			// and reloads every matching session from disk. A recorded path is yielded only when
			// the dump file still exists and a session named after the MD5 of that stored path
			// loads successfully. The key is the path as stored by SaveCrashedSession, which is
			// lowercased. LoadSession's error dialogs can appear during enumeration.
			get
			{
				var config = ConfigurationService.GetSection<CrashInfoConfiguration>();
				// ActiveProject is read once per enumeration and passed on to each LoadSession
				// call.
				var projectState = ProjectService.ActiveProject;

				foreach (var dumpPath in config.RecentDumpsPath.Select(p => p.Item))
				{
					if (File.Exists(dumpPath))
					{
						Session dumpSession;
						if(SessionManager.TryLoadSession(dumpPath, out dumpSession, projectState))
							yield return new KeyValuePair<string, Session>(dumpPath, dumpSession);
					}
				}
			}
		}

		/// <summary>
		/// Returns true as soon as any recorded dump path exists on disk. It neither looks for nor
		/// loads the matching session file, so RecoveryFiles may still yield nothing when this
		/// returns true.
		/// </summary>
		public static bool IsRecoveryNeeded()
		{
			var config = ConfigurationService.GetSection<CrashInfoConfiguration>();			

			return config.RecentDumpsPath.Select(p => p.Item).Any(File.Exists);
		}

		#region Recover Session

		/// <summary>
		/// Replaces the project's hex bookmarks with those rebuilt from the session. A null project
		/// throws, and a project not registered in ProjectService.Projects is left untouched. Saved
		/// bookmarks whose memory location can no longer be resolved are dropped with a warning
		/// inside GetHexBookmarks.
		/// </summary>
		public static void RestoreSessionBookmarks(ProjectState project, Session sessionToRestore)
		{
			if (project == null)
			{
				throw new ArgumentException("active project cannot be null");
			}
            if (!ProjectService.Projects.Contains(project))
            {
                return;
            }
			// Existing HexBookmark models are removed before the lazy GetHexBookmarks sequence
			// runs, so a session with no bookmarks leaves the project with none.
			project.DataStore.Models[typeof(HexBookmark)].Clear();

            foreach (HexBookmark bookmark in GetHexBookmarks(project, sessionToRestore))
            {
                project.DataStore.Models[typeof(HexBookmark)].Add(bookmark);
            }
		}


		/// <summary>
		/// Replaces the project's case information fields with copies of the saved ones, but only
		/// when the saved list has at least one entry. A null or empty saved list leaves the
		/// current fields as they are.
		/// </summary>
		public static void RestoreCaseInformationFields(ProjectState project, Session sessionToRestore)
		{
			if (project == null)
			{
				throw new ArgumentException("active project cannot be null");
			}
            if (!ProjectService.Projects.Contains(project) || sessionToRestore.CaseInformationFields == null)
            {
                return;
            }
            if (sessionToRestore.CaseInformationFields.Count == 0)
            {
                return;
            }
            TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionCaseInfo"));
            // Clear then AddRange rebuilds the list in saved order. LocalizedKey is not copied: it
            // is recomputed from FieldType for system fields and set to empty for user-defined
            // ones.
            project.CaseInformationFields.Clear();
            project.CaseInformationFields.AddRange(
                sessionToRestore.CaseInformationFields
                                .Select(c => new AdditionalFieldConfiglet
                                                 {
                                                     LocalizedKey = c.IsSystem ? AdditionalFieldConfiglet.GetLocalizedKeyByType(c.FieldType) : string.Empty,
                                                     DefaultValue = c.DefaultValue,
                                                     FieldType = c.FieldType,
                                                     IsList = c.IsList,
                                                     IsSystem = c.IsSystem,
                                                     Name = c.Name,
                                                     Options = c.Options,
                                                     Required = c.Required
                                                 }));
        }

        /// <summary>
        /// Copies saved position addresses onto location models whose coordinates match. Unlike
        /// most restore methods here, it does not check ProjectService.Projects membership. It
        /// returns early when the saved list is null or empty, or when the store has no location
        /// model collections.
        /// </summary>
        public static void RestorePositionAddresses(ProjectState project, Session sessionToRestore)
        {
            if (project == null)
            {
                throw new ArgumentException("active project cannot be null");
            }
            if (sessionToRestore.PositionAddress == null)
            {
                return;
            }
            var locationModels = project.DataStore.Models.GetLocationModels();
            if (locationModels == null || !sessionToRestore.PositionAddress.Any())
            {
                return;
            }
            TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionPositions"));
            
            // Within each location collection, only saved entries with the same ModelType are
            // considered. Each of those is compared with every location in the collection, so the
            // work is saved entries times locations per type.
            foreach (var modelCollection in locationModels)
            {
                var positionAddressesToRestore = sessionToRestore.PositionAddress.Where(la => la.ModelType == modelCollection.ModelType);
                
                foreach (var positionAddress in positionAddressesToRestore)
                {
                    foreach (ILocation location in (IEnumerable)modelCollection)
                    {
                        // Matching uses exact equality on both longitude and latitude, and only
                        // valid locations are updated. Every location at the same coordinates
                        // receives the address. When two saved entries share coordinates, the
                        // later one overwrites the earlier.
                        if (location.IsLocationValid)
                        {
                            if (location.PositionLongitude == positionAddress.Longtitude)
                            {
                                if (location.PositionLatitude == positionAddress.Latitude)
                                {
                                    location.PositionAddress.Value = positionAddress.PositionAddress;
                                }
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Rebuilds the report list from saved report paths. After the membership check the current
		/// list is always cleared, even when the session holds no reports. Only paths that exist on
		/// disk now are added, each once.
		/// </summary>
		public static void RestoreReports(ProjectState project, Session sessionToRestore)
		{
			if (project == null)
			{
				throw new ArgumentException("active project cannot be null");
			}
            if (!ProjectService.Projects.Contains(project))
            {
                return;
            }
			project.Reports.Clear();
			if (sessionToRestore.Reports == null)
				return;
            // Lazy query: missing files map to null and are filtered out, and Distinct keeps one
            // entry per exact path string. Example: saved paths [a, a, gone], with gone deleted,
            // give a single ReportInfo for a. The query is enumerated twice, by Count and by
            // foreach, so File.Exists runs again on each pass.
            var validReports = sessionToRestore.Reports.Select(
                r => File.Exists(r.Path) ? r.Path : null).Where(t => t != null).Distinct();

			if (validReports.Count() == 0)
			{
				return;
			}
			TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionReports"));
            foreach (string path in validReports)
            {
                project.Reports.Add(new ReportInfo(path));
               
			}
		}

        /// <summary>
        /// Reactivates each saved watch list by Id without clearing lists that are already active
        /// in the project.
        /// </summary>
        public static void RestoreWatchLists(ProjectState project, Session sessionToRestore)
        {
            if (project == null)
            {
                throw new ArgumentException("active project cannot be null");
            }

            if (!ProjectService.Projects.Contains(project))
            {
                return;
            }

            if (sessionToRestore.WatchLists == null)
                return;

            var watchListIds = new List<Guid>(sessionToRestore.WatchLists.Select(s => s.Id));

            if (watchListIds.Count == 0)
            {
                return;
            }

            TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionWatchlists"));

            // Count enumerates the lazy Select once, so ActivateWatchListData runs exactly once
            // per saved id, in saved order. Each false result adds one to the tally. Example: ids
            // [w1, w2, w3] with w2 failing give 1, and a single warning dialog reports that
            // number.
            int numberOfWatchListsNotExist =
                watchListIds.Select(watchListId => WatchListSearchService.ActivateWatchListData(watchListId, project, true)).Count(success => !success);

            if (numberOfWatchListsNotExist > 0)
            {
                string messageText =
                    ResourceService.GetString("WatchListsResultNotExistedInDB", numberOfWatchListsNotExist);
                string title = ResourceService.GetString("WatchListsResultNotExistedInDBTitle");

                MessageService.Show(
                    messageText,
                    title,
                    MessageInput.Ok,
                    MessageType.Warning,
                    MessageInput.Ok);
            }
        }

		/// <summary>
		/// Restore which node are bookmarked by user.
		/// </summary>
		/// <param name="project">Active project.</param>
		/// <param name="sessionToRestore">Session data to restore from.</param>
		public static void RestoreFavoritedIndexes(ProjectState project, Session sessionToRestore)
		{
			// Rebuilds entity bookmarks from index-based entries. Current bookmarks are first
			// unmarked and cleared. Saved entries then locate models by position in their
			// collection (or a child inside a parent's multi-model field) and nodes by position in
			// a named node set. An entry is restored only if a saved EntityBookmark with its
			// EntityBookmarkId exists.
			if (project == null)
			{
				throw new ArgumentException("active project cannot be null");
			}

            if (!ProjectService.Projects.Contains(project))
            {
                return;
            }

			var bookmarkManger = ServiceManager.Get<ReportService>().EntityFavoritesManager;

		    // Each current bookmark's entity is unmarked in the favorites manager before the list
		    // is cleared, so no entity stays marked without a bookmark.
		    foreach (var bookmark in project.EntityBookmarks)
		    {
                bookmarkManger.SetExcluded(bookmark.Entity, false);
		    }

            project.EntityBookmarks.Clear();

			// These returns come after the clear, so a session with no saved indexes leaves the
			// project with no entity bookmarks at all.
			if (sessionToRestore.FavoritesIndexes == null) return;
			if (sessionToRestore.FavoritesIndexes.Count == 0) return;
			TraceService.Trace(TraceLevel.Info, "Restore bookmarking ...");
			
			// Model entries are handled first and node entries below; both mark entities through
			// the same favorites manager.
			var modelsKeyGroup = sessionToRestore.FavoritesIndexes.Where(i => i.Type == typeof (Model));

			foreach (var excludedInfo in modelsKeyGroup)
			{
                // For a child entry the collection is the parent's type, so ParentObjectType wins
                // over ObjectType; a top-level entry uses its own type.
                var modelCollectionToExclude = project.DataStore.Models.FirstOrDefault(c => c.ModelType == (excludedInfo.ParentObjectType ?? excludedInfo.ObjectType));
                if (modelCollectionToExclude == null) continue;

                // Top-level entries index the collection directly. Child entries use ParentIndex
                // to find the parent and keep Index for the inner collection. An index past the
                // end is skipped, not clamped.
                var index = excludedInfo.ParentObjectType == null ? excludedInfo.Index : excludedInfo.ParentIndex;
                if (index > modelCollectionToExclude.Count - 1) continue;
                var modelToExclude = modelCollectionToExclude.Cast<IIdentifiable>().ElementAt(index);
             
                // The saved bookmark record supplies the name, description and dates. Without it
                // the entry is skipped and the entity is not marked.
                var sessionBookmark = sessionToRestore.EntityBookmarks.Where(s => s.Id == excludedInfo.EntityBookmarkId).FirstOrDefault();
                if (sessionBookmark == null) continue;


                if (excludedInfo.ParentObjectType == null)
                {
                    // Top-level case: the model itself is marked and bookmarked, keeping the saved
                    // bookmark id.
                    bookmarkManger.SetExcluded(modelToExclude, true);
                    var bookmark = new EntityBookmark
                    {
                        BookmarkId = sessionBookmark.Id,
                        CreationDate = new TimeStamp(sessionBookmark.CreationDate),
                        Description = sessionBookmark.Description,
                        EntityTypeName = sessionBookmark.EntityTypeName,
                        LastModifiedDate = new TimeStamp(sessionBookmark.LastModifiedDate),
                        Name = sessionBookmark.Name,
                        Entity = modelToExclude,
                        ProjectGuid = project.Guid
                    };
    
					project.EntityBookmarks.Add(bookmark);	
                }
                else
                {
                    // Candidates are the parent's field values that implement IMultiModelField.
                    // The first whose item Type equals the entry's ObjectType is used, and it must
                    // also be an IModelCollection to be indexed.
                    var multiFields = ((Model)modelToExclude).GetFields().Where(f => typeof(IMultiModelField).IsAssignableFrom(f.Value.GetType())).Select(p => p.Value);
                    if (!multiFields.Any()) continue;
                    var innerCollection = multiFields.FirstOrDefault(f => ((IMultiModelField)f).Type == excludedInfo.ObjectType) as IModelCollection;
                    if (innerCollection == null || excludedInfo.Index > innerCollection.Count - 1) continue;
                    
                    var innerModel = innerCollection.Cast<IIdentifiable>().ElementAt(excludedInfo.Index);

                    bookmarkManger.SetExcluded(innerModel, true);

                    // Child case: the bookmark stores the parent model in EntityParent alongside
                    // the child.
                    var bookmark = new EntityBookmark
                    {
                        BookmarkId = sessionBookmark.Id,
                        CreationDate = new TimeStamp(sessionBookmark.CreationDate),
                        Description = sessionBookmark.Description,
                        EntityTypeName = sessionBookmark.EntityTypeName,
                        EntityParent = modelToExclude,
                        LastModifiedDate = new TimeStamp(sessionBookmark.LastModifiedDate),
                        Name = sessionBookmark.Name,
                        Entity = innerModel,
                        ProjectGuid = project.Guid
                    };

                    project.EntityBookmarks.Add(bookmark);	
                }
            }

			// Node entries are grouped by Tag, which names the node set their saved indexes refer
			// to.
			var nodeKeyGroup = sessionToRestore.FavoritesIndexes.Where(i => i.Type == typeof(Node)).GroupBy(g => g.Tag);
			foreach (var keysOfNode in nodeKeyGroup)
			{
			    string name = keysOfNode.Key;
			    IEnumerable<Node> nodes = Enumerable.Empty<Node>();
				// A Tag starting with "ManualEvidence" is split on '.', and the second piece is
				// the name looked up among manual evidence file systems; for example,
				// "ManualEvidence.Case1" looks up "Case1". Any other tag names a tagged-file set.
				if (name.StartsWith("ManualEvidence"))
				{
					var id = name.Split('.')[1];
					var manEvidFileSystem = project.DataStore.ManualEvidenceFileSystems.GetByName(id).FirstOrDefault();
					if (manEvidFileSystem != null)
					{
						nodes = manEvidFileSystem.GetAllNodes();
					}
				}
				else
				{
					// The first tagged set with exactly that Name is itself enumerated as the node
					// sequence; when no set has that name, the group is skipped.
					var taggedNodes = project.DataStore.TaggedFiles.Where(i => i.Name == name);					
					if (!taggedNodes.Any()) continue;
					nodes = taggedNodes.First();
				}

			    if (nodes.Any())
			    {
			        // Each node is paired with its position in the set's enumeration order, and
			        // only positions listed in the saved entries are kept. Example: saved indexes
			        // [0, 4] over nodes n0..n5 keep n0 and n4.
			        var indexes = keysOfNode.Select(i => i.Index).ToList();
			        var indexedNodes = nodes.Select((item, index) => new { item, index }).Where(i => indexes.Contains(i.index));
                    // indexedNodes is a lazy query that re-runs for each saved index, so the cost
                    // grows with nodes times indexes. An index beyond the set finds no node and is
                    // skipped.
                    foreach (var id in indexes)
                    {
                        var modelIndex = id;
                        var node = indexedNodes.Where(m => m.index == modelIndex).Select(i => i.item).FirstOrDefault();
                        if (node != null)
                        {
                            // The first saved entry with this index supplies the bookmark id used
                            // for the lookup.
                            var sessionInfo = keysOfNode.FirstOrDefault(i => i.Index == modelIndex);
                            if (sessionInfo != null)
                            {
                                var sessionBookmark = sessionToRestore.EntityBookmarks.Where(s => s.Id == sessionInfo.EntityBookmarkId).FirstOrDefault();
                                if (sessionBookmark != null)
                                {
                                    var bookmark = new EntityBookmark
                                    {
                                        BookmarkId = sessionBookmark.Id,
                                        CreationDate = new TimeStamp(sessionBookmark.CreationDate),
                                        Description = sessionBookmark.Description,
                                        EntityTypeName = sessionBookmark.EntityTypeName,
                                        LastModifiedDate = new TimeStamp(sessionBookmark.LastModifiedDate),
                                        Name = sessionBookmark.Name,
                                        Entity = node,
                                        ProjectGuid = project.Guid
                                    };                                    

                                    project.EntityBookmarks.Add(bookmark);
                                    bookmarkManger.SetExcluded(node, true);
                                }
                            }
                        }
                    }
			    }
			}        
        }

		/// <summary>
		/// Restores either exclusion state (isBookmarks false, ExcludedKeys, ExclusionManager) or
		/// favorites (isBookmarks true, FavoritesKeys, EntityFavoritesManager) from saved entity
		/// keys. A null or empty key list returns before anything changes. Otherwise the current
		/// state is reset, and handlers match keys to live entities by appending (saved info,
		/// entity id) pairs to guidsToCheck. Matches are then applied per key, and counts of
		/// unmatched keys and of keys matching several entities are traced as warnings.
		/// </summary>
		public static void RestoreExcludedKeys(ProjectState project, Session session, bool isBookmarks = false)
		{
			if (project == null)
			{
				throw new ArgumentException("active project cannot be null");
			}

			// A copy of the chosen list, so the session's own list is not modified here.
			List<NewSessionExcludedInfo> keys = new List<NewSessionExcludedInfo>();

			if (isBookmarks)
			{
				if (session.FavoritesKeys == null) return;
				keys.AddRange(session.FavoritesKeys);
			}
			else
			{
				if (session.ExcludedKeys == null) return;
				keys.AddRange(session.ExcludedKeys);
			}

            if (keys.Count == 0) return;

			TraceService.Trace(TraceLevel.Info, 
				ResourceService.GetString(isBookmarks ? "RestoreSessionBookmarking" : "RestoreSessionExcludedInfo"));
            // Must pick the same manager as RemoveAllExcudedFromProject, which makes the same
            // choice from isBookmarks.
            var exclusionManager = isBookmarks ? ServiceManager.Get<ReportService>().EntityFavoritesManager : ServiceManager.Get<ReportService>().ExclusionManager;

            // The reset runs before matching. In favorites mode it removes all project entity
            // bookmarks, and the handlers then create new ones only for entities that have none.
            RemoveAllExcudedFromProject(project, isBookmarks);

            // Shared output of all handlers. Each pair links one saved info object, by reference,
            // to one matched entity id; one info may appear in several pairs when it matches
            // several entities.
            List<Tuple<NewSessionExcludedInfo, Guid>> guidsToCheck = new List<Tuple<NewSessionExcludedInfo, Guid>>();

            // Groups by the runtime type of each key's Type object. Some groups add no pairs:
            // types not handled below, plus meta-data, infected-node, entity-bookmark and
            // analytics groups in favorites mode. Their keys are later reported as not found.
            var keysGroupsByType = keys.GroupBy(k => k.EntityKey.Type.GetType());

            foreach (var keysGroupByType in keysGroupsByType)
            {
                //model type
                if (keysGroupByType.Key == typeof(SessionModelType))
                {
                    HandleSessionModelType(project, guidsToCheck, keysGroupByType, session, isBookmarks);
                    continue;                    
                }

                //meta data type
                if (keysGroupByType.Key == typeof(SessionMetaDataFieldType) && !isBookmarks)
                {
                    // Every device-info field is compared with every key in the group, so the work
                    // is fields times keys, and each equal pair is recorded.
                    foreach (var dataField in project.DataStore.DeviceInfo)
                    {
                        Data.EntityKey.EntityKey dataFieldKey = dataField.GetEntityKey();

                        foreach (var info in keysGroupByType)
                        {
                            if (dataFieldKey.Equals(info.EntityKey))
                            {
                                guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(info, dataField.Id));
                            }
                        }
                    }
                    continue;
                }

                // node type
                if (keysGroupByType.Key == typeof(SessionNodeType))
                {
                    HandleSessionNodeType(project, guidsToCheck, keysGroupByType, session, isBookmarks);
                    continue;
                }

                // infected node
                if (keysGroupByType.Key == typeof(SessionInfectedNodeType) && !isBookmarks)
                {
                    // The same pairwise comparison as for meta-data, over infected files.
                    foreach (var infectedNode in project.DataStore.InfectedFiles)
                    {
                        Data.EntityKey.EntityKey nodeKey = infectedNode.GetEntityKey();

                        foreach (var info in keysGroupByType)
                        {
                            if (nodeKey.Equals(info.EntityKey))
                            {
                                guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(info, infectedNode.Id));
                            }
                        }
                    }
                    continue;
                }

                if (keysGroupByType.Key == typeof(SessionEntityBookmarkType) && !isBookmarks)
                {
                    // Saved keys are compared with the project's current entity bookmarks, so
                    // these exclusions depend on bookmarks already being present when this runs.
                    foreach (var entityBookmark in project.EntityBookmarks)
                    {
                        var bmKey = entityBookmark.GetEntityKey();

                        foreach (var info in keysGroupByType)
                        {
                            if (bmKey.Equals(info.EntityKey))
                            {
                                guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(info, entityBookmark.Id));
                            }
                        }
                    }
                    continue;
                }

                //analytics type
                if (keysGroupByType.Key == typeof(SessionAnalyticsType) && !isBookmarks)
                {
                    HandleSessionAnalyticsType(project, guidsToCheck, keysGroupByType);
                    continue;
                }
            }

            var viewsConfiguration = ConfigurationService.GetSection<ViewsConfiguration>();
            // In favorites mode, matched entities are always marked. For exclusions, matched
            // entities receive the configured CheckAllEntities value, while the reset above set
            // every other entity to the opposite value.
            bool checkExclude = isBookmarks || viewsConfiguration.CheckAllEntities;

            // group entities by their unique entity key and omit duplications by setting the ids to be excluded as a collection of ids except that are duplicated
            var entitiesGroupByKeys = guidsToCheck.GroupBy(i => {

                return i.Item1.ParentEntityKey ?? i.Item1.EntityKey;
        
            });

            // Counts, per entity type name, how many saved keys matched more than one distinct
            // entity.
            var typesCounter = new Dictionary<string, int>();            
            var duplicatedOnParentsList = new List<Data.EntityKey.EntityKey>();

            foreach (var entitiesGroupByKey in entitiesGroupByKeys)
            {
                // Within a parent group, child entries are grouped again by their own key, and all
                // ids matched by one child key are set in one call.
                var entitiesWithAncestors = new List<Tuple<NewSessionExcludedInfo, Guid>>(entitiesGroupByKey.Where(g => g.Item1.ParentEntityKey != null));

                foreach (var entitiesGroupByEntityKey in entitiesWithAncestors.GroupBy(g => g.Item1.EntityKey))
                {
                    var ids = entitiesGroupByEntityKey.Select(t => t.Item2);
                    exclusionManager.SetExcluded(ids, checkExclude);

                        duplicatedOnParentsList.Add(entitiesGroupByEntityKey.Key);

                        // Collects the distinct ids for this key; more than one means the key
                        // matched several entities. Example: a key that matched ids [g1, g1, g2]
                        // gives a set of 2 and adds 1 to that type's counter.
                        var guidsList = new HashSet<Guid>();

                        foreach (var d in entitiesGroupByEntityKey)
                        {
                            if (!guidsList.Contains(d.Item2))
                            {
                                guidsList.Add(d.Item2);
                            }
                        }

                        if (guidsList.Count > 1)
                        {
                            var typeString = entitiesGroupByEntityKey.Key.Type.GetTypeName();

                            if (!typesCounter.ContainsKey(typeString))
                            {
                                typesCounter.Add(typeString, 0);
                            }

                            typesCounter[typeString]++;
                        }
                    
                }

                // Top-level entries of the group are applied in one call. The duplicate check is
                // the same, counted under the group key's type name.
                var entitiesWithoutAncestors = new List<Tuple<NewSessionExcludedInfo, Guid>>(entitiesGroupByKey.Where(g => g.Item1.ParentEntityKey == null));

                if (entitiesWithoutAncestors.Count > 0)
                {
                    var ids = entitiesWithoutAncestors.Select(t => t.Item2);
                    exclusionManager.SetExcluded(ids, checkExclude); 
              
                    duplicatedOnParentsList.Add(entitiesGroupByKey.Key);

                    var guidsList = new HashSet<Guid>();

                    foreach (var d in entitiesWithoutAncestors)
                    {
                        if (!guidsList.Contains(d.Item2))
                        {
                            guidsList.Add(d.Item2);
                        }
                    }

                    if (guidsList.Count > 1)
                    {
                        var typeString = entitiesGroupByKey.Key.Type.GetTypeName();

                        if (!typesCounter.ContainsKey(typeString))
                        {
                            typesCounter.Add(typeString, 0);
                        }

                        typesCounter[typeString]++;
                    }
                }
            }

            // A saved key counts as not found when no pair refers to its info object.
            // ReferenceEquals works because the handlers store the same info instances taken from
            // keys.
            var notExist = keys.Where(e => !guidsToCheck.Exists(n => ReferenceEquals(n.Item1, e)));

            var notExistentKeys = new List<Data.EntityKey.EntityKey>(notExist.Select(m => m.EntityKey));
            if (notExistentKeys.Count > 0)
            {
                var itemsStringBuilder = new StringBuilder();
                // Builds "count type," for each type name, then drops the trailing comma. For
                // example, 3 unmatched keys of type A and 1 of type B give "3 A,1 B". The result
                // is only traced, not shown to the user.
                foreach (var tg in notExistentKeys.GroupBy(l => l.Type.GetTypeName()))
                {
                    itemsStringBuilder.AppendFormat("{0} {1},", tg.Count(), tg.Key);
                }
                itemsStringBuilder.Remove(itemsStringBuilder.Length - 1, 1);

                var items = itemsStringBuilder.ToString();
                var sessionFailedMessage = isBookmarks ? ResourceService.GetString("SessionManagerFailedToBookmarkEntities", items) : ResourceService.GetString("SessionManagerFailedToCheckEntities", items);
                TraceService.Trace(TraceLevel.Warning, sessionFailedMessage);
            }

            // For each saved bookmark, collects the ids of every entity matched under its bookmark
            // id. When more than one entity matched, the project bookmarks on those entities get
            // merged names and descriptions.
            foreach (var entityBookmark in session.EntityBookmarks)
            {
                var bookmarkId = entityBookmark.Id;
                var infos = guidsToCheck.Where(g => g.Item1.EntityBookmarkId == bookmarkId).Select(i => i.Item2).ToList();
                
                if (infos.Count > 1)
                {
                    // Project bookmarks are matched through their Entity's Id, so each project
                    // bookmark needs its Entity set here.
                    var bookmarks = project.EntityBookmarks.Where(e => infos.Contains(e.Entity.Id)).ToList();

                    // Gathers the names and descriptions of those bookmarks plus the saved one,
                    // each kept once.
                    var names = bookmarks.Select(b => b.Description).Union(new[] { entityBookmark.Description }).Distinct().ToList();
                    var ancestors = bookmarks.Select(b => b.Name).Union(new[]
                    {entityBookmark.Name}).Distinct().ToList();

                    // Aggregate folds left to right: names [N1, N2, N3] give "N1 [FROM DUPLICATED:
                    // N2] [FROM DUPLICATED: N3]", and a single distinct name is left unchanged.
                    // Descriptions are joined the same way, with a newline before each marker.
                    var duplicatedNameString = ancestors.Aggregate((d1, d2) => d1 + " [FROM DUPLICATED: " + d2 + "]");
                    
                    var duplicatedDescriptionString = names.Aggregate((d1, d2) => d1 + "\n[FROM DUPLICATED: " + d2 + "]");

                    foreach (var b in bookmarks)
                    {
                        b.Name = duplicatedNameString;
                        b.Description = duplicatedDescriptionString;
                    }
                }
            }

            // Uses the same "count type," format as the not-found message, built from the per-type
            // duplicate counters.
            if (typesCounter.Count > 0)
            {
                var duplicationsStringBuilder = new StringBuilder();
                foreach (var tg in typesCounter)
                {
                    duplicationsStringBuilder.AppendFormat("{0} {1},", tg.Value, tg.Key);
                }
                duplicationsStringBuilder.Remove(duplicationsStringBuilder.Length - 1, 1);

                var duplications = duplicationsStringBuilder.ToString();
                var sessionFailedMessage = isBookmarks ? ResourceService.GetString("SessionManagerDuplicatedBookmarkEntities", duplications) : ResourceService.GetString("SessionManagerDuplicatedEntities", duplications);
                TraceService.Trace(TraceLevel.Warning, sessionFailedMessage);
            }
        }

        /// <summary>
        /// Matches saved analytics keys against the project's analytics entities. Keys are split by
        /// their AnalyticsType text, parsed case-insensitively as AnalyticsActivityType; text that
        /// does not parse, or a value with no case below, adds no pairs. For each kind, an index
        /// from key hash to entities is built, and only entities in the same hash bucket are
        /// compared with Equals.
        /// </summary>
        private static void HandleSessionAnalyticsType(ProjectState project, List<Tuple<NewSessionExcludedInfo, Guid>> guidsToCheck, IGrouping<Type, NewSessionExcludedInfo> keysGroupByType)
        {
            var analyticsKeys = keysGroupByType.GroupBy(k => ((SessionAnalyticsType)k.EntityKey.Type).AnalyticsType.ToString());

            Dictionary<Guid, Data.EntityKey.EntityKey> ownerKeys = new Dictionary<Guid, Data.EntityKey.EntityKey>();
            Dictionary<uint, List<IAnalyticsType>> analyticsTypesHashCodes = new Dictionary<uint, List<IAnalyticsType>>();

            foreach (var g in analyticsKeys)
            {
                AnalyticsActivityType type;
                if (Enum.TryParse<AnalyticsActivityType>(g.Key, true, out type))
                {
                    // The two lookup dictionaries are reused across kinds and emptied here, so
                    // entries from one kind never answer lookups for another.
                    ownerKeys.Clear();
                    analyticsTypesHashCodes.Clear();

                    switch (type)
                    {
                        case AnalyticsActivityType.WebHistory:
                            {
                                // The list is copied once, and ownerKeys caches each activity's
                                // key by ID, so GetEntityKey runs once per activity rather than
                                // once per comparison.
                                var analyticsWeb = new List<AnalyticsActivity>(project.DataStore.AnalyticsActivities);
                                if (analyticsWeb.Count > 0)
                                {
                                    foreach (var a in analyticsWeb)
                                    {
                                        var webOwner = a.GetEntityKey();
                                        ownerKeys[a.ID] = webOwner;
                                        AddToHashcodeDictionary(analyticsTypesHashCodes, webOwner.HashCode, a);
                                    }

                                    foreach (var b in g)
                                    {
                                        // Hash equality only narrows the candidates; full key
                                        // Equals decides. Example: a saved key with hash 17 is
                                        // compared only with activities whose key hash is 17, and
                                        // a pair is added for each one that is equal.
                                        if (analyticsTypesHashCodes.ContainsKey(b.EntityKey.HashCode))
                                        {
                                            foreach (AnalyticsActivity c in analyticsTypesHashCodes[b.EntityKey.HashCode])
                                            {
                                                var ownerKey = ownerKeys[c.ID];
                                                if (ownerKey.Equals(b.EntityKey))
                                                {
                                                    guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(b, c.ID));
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case AnalyticsActivityType.Emails:
                            {
                                // Same matching as web history, over all email lists of the
                                // per-key dictionary flattened into one list.
                                var analyticsEmails = new List<AnalyticsActivityEmail>(project.DataStore.AnalyticsEmails.SelectMany(a => a.Value));
                                if (analyticsEmails.Count > 0)
                                {
                                    foreach (var a in analyticsEmails)
                                    {
                                        var emailOwner = a.GetEntityKey();
                                        ownerKeys[a.ID] = emailOwner;
                                        AddToHashcodeDictionary(analyticsTypesHashCodes, emailOwner.HashCode, a);
                                    }

                                    foreach (var b in g)
                                    {
                                        if (analyticsTypesHashCodes.ContainsKey(b.EntityKey.HashCode))
                                        {
                                            foreach (AnalyticsActivityEmail c in analyticsTypesHashCodes[b.EntityKey.HashCode])
                                            {
                                                var ownerKey = ownerKeys[c.ID];
                                                if (ownerKey.Equals(b.EntityKey))
                                                {
                                                    guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(b, c.ID));
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case AnalyticsActivityType.MessagesAndCalls:
                            {
                                // Same matching as web history, over the phone activity list.
                                var analyticsMessagesAndCalls = new List<AnalyticsActivityPhone>(project.DataStore.AnalyticsPhones);
                                if (analyticsMessagesAndCalls.Count > 0)
                                {
                                    foreach (var a in analyticsMessagesAndCalls)
                                    {
                                        var phoneOwner = a.GetEntityKey();
                                        ownerKeys[a.ID] = phoneOwner;
                                        AddToHashcodeDictionary(analyticsTypesHashCodes, phoneOwner.HashCode, a);
                                    }

                                    foreach (var b in g)
                                    {
                                        if (analyticsTypesHashCodes.ContainsKey(b.EntityKey.HashCode))
                                        {
                                            foreach (AnalyticsActivityPhone c in analyticsTypesHashCodes[b.EntityKey.HashCode])
                                            {
                                                var ownerKey = ownerKeys[c.ID];
                                                if (ownerKey.Equals(b.EntityKey))
                                                {
                                                    guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(b, c.ID));
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case AnalyticsActivityType.Other:
                            {
                                // Same matching as web history, over all per-type lists of other
                                // activities flattened into one list.
                                var analyticsOthers = new List<AnalyticsActivityOther>(project.DataStore.AnalyticsOther.SelectMany(a => a.Value));
                                if (analyticsOthers.Count > 0)
                                {
                                    foreach (var a in analyticsOthers)
                                    {
                                        var otherOwner = a.GetEntityKey();
                                        ownerKeys[a.ID] = otherOwner;
                                        AddToHashcodeDictionary(analyticsTypesHashCodes, otherOwner.HashCode, a);
                                    }

                                    foreach (var b in g)
                                    {
                                        if (analyticsTypesHashCodes.ContainsKey(b.EntityKey.HashCode))
                                        {
                                            foreach (AnalyticsActivityOther c in analyticsTypesHashCodes[b.EntityKey.HashCode])
                                            {
                                                var ownerKey = ownerKeys[c.ID];
                                                if (ownerKey.Equals(b.EntityKey))
                                                {
                                                    guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(b, c.ID));
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                    }					                    
                }
            }
        }

        /// <summary>
        /// Matches saved node keys against tagged files, carved file system children and manual
        /// evidence file system children, each indexed by key hash. Carved keys are matched only
        /// against carved nodes. Other keys are matched against tagged nodes, and only when none of
        /// them matched is the whole group tried against manual evidence nodes. In favorites mode,
        /// entity bookmarks are created or merged as matches are found.
        /// </summary>
        private static void HandleSessionNodeType(ProjectState project, List<Tuple<NewSessionExcludedInfo, Guid>> guidsToCheck, IGrouping<Type, NewSessionExcludedInfo> keysGroupByType, Session session, bool isBookmarks)
        {
            Dictionary<uint, List<Node>> allMatchingNodes = new Dictionary<uint, List<Node>>();
            Dictionary<uint, List<Node>> carvedNodes = new Dictionary<uint, List<Node>>();
            Dictionary<uint, List<Node>> manEvidNodes = new Dictionary<uint, List<Node>>();
            // One key cache for all three sources, keyed by node Id; a node present in two sources
            // keeps the key computed last.
            Dictionary<Guid, Data.EntityKey.EntityKey> nodeKeys = new Dictionary<Guid, Data.EntityKey.EntityKey>();

            foreach (var taggedNode in project.DataStore.TaggedFiles.SelectMany(t => t))
            {
                var nodeKey = taggedNode.GetEntityKey();
                nodeKeys[taggedNode.Id] = nodeKey;
                AddToHashcodeDictionary(allMatchingNodes, nodeKey.HashCode, taggedNode);
            }
            foreach (var carvedNode in project.DataStore.CarvedFileSystems.SelectMany(fs => fs.Children))
            {
                var nodeKey = carvedNode.GetEntityKey();
                nodeKeys[carvedNode.Id] = nodeKey;
                AddToHashcodeDictionary(carvedNodes, nodeKey.HashCode, carvedNode);
            }
            foreach (var manEvidNode in project.DataStore.ManualEvidenceFileSystems.SelectMany(t => t.Children))
            {
                var nodeKey = manEvidNode.GetEntityKey();
                nodeKeys[manEvidNode.Id] = nodeKey;
                AddToHashcodeDictionary(manEvidNodes, nodeKey.HashCode, manEvidNode);
            }

            // Splits keys by IsCarved; the two resulting groups search separate indexes.
            var nodeTypesKeys = keysGroupByType.GroupBy(i => ((SessionNodeType)i.EntityKey.Type).IsCarved);
            foreach (var keysOfNode in nodeTypesKeys)
            {
                if (keysOfNode.Key)
                {
                    foreach (var info in keysOfNode)
                    {
                        List<Node> carvedNodesList;
                        if (carvedNodes.TryGetValue(info.EntityKey.HashCode, out carvedNodesList))
                        {
                            foreach (var carvedNode in carvedNodesList)
                            {
                                var nodeKey = nodeKeys[carvedNode.Id];
                                if (nodeKey.Equals(info.EntityKey))
                                {
                                    if (isBookmarks)
                                    {
                                        // A new bookmark is added only when no project bookmark
                                        // already points at this node; in either case the match is
                                        // recorded below.
                                        var bookmark = project.EntityBookmarks.FirstOrDefault(b => b.Entity.Id == carvedNode.Id);
                                        if (bookmark == null)
                                        {
                                            var sessionBookmark = session.EntityBookmarks.FirstOrDefault(s => s.Id == info.EntityBookmarkId);
                                            if (sessionBookmark != null)
                                            {
                                                // Fallback id: one above the highest id in both the
                                                // session and the project, used only when the saved
                                                // id is already taken. Example: session ids {1, 2,
                                                // 5}, project ids {1, 3}, saved id 1 in use gives
                                                // max(5, 3) + 1 = 6. With both lists empty,
                                                // DefaultIfEmpty makes it 1.
                                                var maxBookmarkId = Math.Max(session.EntityBookmarks.Select(e => e.Id).DefaultIfEmpty(0).Max(), project.EntityBookmarks.Select(e => e.BookmarkId).DefaultIfEmpty(0).Max()) + 1;
                                                var currentBookmarkWithSameBookmarkId =
                                                    project.EntityBookmarks.FirstOrDefault(
                                                        b => b.BookmarkId == sessionBookmark.Id);
                                                var bookmarkId = currentBookmarkWithSameBookmarkId == null
                                                                     ? sessionBookmark.Id
                                                                     : maxBookmarkId;

                                                project.EntityBookmarks.Add(new EntityBookmark
                                                {
                                                    BookmarkId = bookmarkId,
                                                    CreationDate = new TimeStamp(sessionBookmark.CreationDate),
                                                    Description = sessionBookmark.Description,
                                                    EntityTypeName = sessionBookmark.EntityTypeName,
                                                    LastModifiedDate =
                                                        new TimeStamp(
                                                        sessionBookmark.LastModifiedDate),
                                                    Name = sessionBookmark.Name,
                                                    Entity = carvedNode,
                                                    ProjectGuid =
                                                        project
                                                        .Guid
                                                });
                                            }
                                        }
                                    }
                                    guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(info, carvedNode.Id));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // One flag covers the whole non-carved group. If any key matched a tagged
                    // node, the manual evidence search below is skipped for every key, including
                    // keys that did not match.
                    bool found = false;
                    foreach (var info in keysOfNode)
                    {
                        List<Node> allNodesList;
                        if (allMatchingNodes.TryGetValue(info.EntityKey.HashCode, out allNodesList))
                        {
                            foreach (var node in allNodesList)
                            {
                                var nodeKey = nodeKeys[node.Id];
                                if (nodeKey.Equals(info.EntityKey))
                                {
                                    if (isBookmarks)
                                    {
                                        var sessionBookmark = session.EntityBookmarks.FirstOrDefault(s => s.Id == info.EntityBookmarkId);
                                        if (sessionBookmark != null)
                                        {
                                            // An existing project bookmark with the same id is
                                            // extended rather than duplicated. In that case, or
                                            // when the saved bookmark record is missing, no pair
                                            // is added for this node, so the key may later be
                                            // reported as not found.
                                            var currentBookmarkWithSameBookmarkId = project.EntityBookmarks.FirstOrDefault(b => b.BookmarkId == sessionBookmark.Id);
                                            if (currentBookmarkWithSameBookmarkId != null)
                                            {
                                                if (sessionBookmark.Name != currentBookmarkWithSameBookmarkId.Name)
                                                {
                                                    // The saved name is appended in brackets only when
                                                    // it differs; for example, "A" with saved "B"
                                                    // becomes "A[B]".
                                                    currentBookmarkWithSameBookmarkId.Name += string.Format("[{0}]", sessionBookmark.Name);
                                                }
                                                if (sessionBookmark.Description != currentBookmarkWithSameBookmarkId.Description)
                                                {
                                                    // The saved description is appended after a
                                                    // bracketed timestamp: LastModifiedDate, or
                                                    // CreationDate when LastModifiedDate equals
                                                    // DateTimeOffset.MinValue.
                                                    currentBookmarkWithSameBookmarkId.Description += string.Format("\n[{0}]\n{1}",
                                                        sessionBookmark.LastModifiedDate == DateTimeOffset.MinValue ? sessionBookmark.CreationDate : sessionBookmark.LastModifiedDate,
                                                        sessionBookmark.Description);
                                                }
                                            }
                                            else
                                            {
                                                project.EntityBookmarks.Add(new EntityBookmark
                                                {
                                                    BookmarkId = sessionBookmark.Id,
                                                    CreationDate = new TimeStamp(sessionBookmark.CreationDate),
                                                    Description = sessionBookmark.Description,
                                                    EntityTypeName = sessionBookmark.EntityTypeName,
                                                    LastModifiedDate =
                                                        new TimeStamp(
                                                        sessionBookmark.LastModifiedDate),
                                                    Name = sessionBookmark.Name,
                                                    Entity = node,
                                                    ProjectGuid = project.Guid
                                                });
                                                guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(info, node.Id));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(info, node.Id));
                                    }
                                    // Set on any key match, even when no pair was recorded.
                                    found = true;
                                }
                            }
                        }
                    }

                    //check if the unknown keys are part of man evidence
                    if (!found)
                    {
                        // Fallback for the non-carved keys: the same hash-bucket match against
                        // manual evidence nodes. Only pairs are recorded here; no bookmarks are
                        // created in favorites mode.
                        foreach (var info in keysOfNode)
                        {
                            List<Node> manEvidentNode;
                            if (manEvidNodes.TryGetValue(info.EntityKey.HashCode, out manEvidentNode))
                            {
                                foreach (var node in manEvidentNode)
                                {
                                    var nodeKey = nodeKeys[node.Id];
                                    if (nodeKey.Equals(info.EntityKey))
                                    {
                                        guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(info, node.Id));
                                    }
                                }
                            }
                        }
                    }
                }
            }         
        }

        /// <summary>
        /// Matches saved model keys, including child keys reached through a parent model's field.
        /// Keys are grouped by the model type of the parent key when present, otherwise of the key
        /// itself. The project collection is chosen by comparing its ModelType.Name with that
        /// type's text. Top-level keys match a model by EqualsByKey; child keys first match the
        /// parent, then look for equal items in the named field.
        /// </summary>
        private static void HandleSessionModelType(ProjectState project, List<Tuple<NewSessionExcludedInfo, Guid>> guidsToCheck, IGrouping<Type, NewSessionExcludedInfo> keysGroupByType, Session session, bool isBookmarks)
        {
            Dictionary<uint, List<Model>> allModelsThatMatchByInexactKeys = new Dictionary<uint, List<Model>>();
            // Key cache by model Id shared across groups, so each model's entity key is computed
            // at most once per call.
            Dictionary<Guid, Data.EntityKey.EntityKey> nodeKeys = new Dictionary<Guid, Data.EntityKey.EntityKey>();
            var modelGroup = keysGroupByType.GroupBy(k => k.ParentEntityKey != null ? ((SessionModelType)k.ParentEntityKey.Type).ModelType : ((SessionModelType)k.EntityKey.Type).ModelType);

            foreach (var keyGroup in modelGroup)
            {
                var modelCollection = project.DataStore.Models.FirstOrDefault(c => c.ModelType.Name == keyGroup.Key.ToString());
                // Distinct field names used by the child keys in this group; top-level keys have
                // no field name and are left out.
                var fieldNames = new List<string>(keyGroup.Where(i => !string.IsNullOrEmpty(i.EntityKey.FieldName)).Select(f=>f.EntityKey.FieldName).Distinct());

                if (modelCollection != null)
                {
                    //get all the models with same keys base on params not including fields
                    foreach (Model model in modelCollection)
                    {
                        if (!nodeKeys.TryGetValue(model.Id, out var ownerKey))
                        {
                            ownerKey = model.GetEntityKey();
                            nodeKeys.Add(model.Id, ownerKey);
                        }
                        // The hash index is not emptied between groups, so a bucket can also hold
                        // models from earlier collections; EqualsByKey below filters those out.
                        AddToHashcodeDictionary(allModelsThatMatchByInexactKeys, ownerKey.HashCode, model);
                    }

                    foreach (var info in keyGroup)
                    {
                        // Child keys are located through their parent's key, top-level keys
                        // through their own.
                        var parentKey = info.ParentEntityKey ?? info.EntityKey;

                        if (allModelsThatMatchByInexactKeys.TryGetValue(parentKey.HashCode, out var ModelsList))
                        {
                            foreach (var model in ModelsList)
                            {
                                // Before the costlier EqualsByKey, a candidate must have the same
                                // hash and the same number of inner keys as the saved key.
                                var modelNodeKey = nodeKeys[model.Id];

                                //verify hashcode and innerKeys
                                if (modelNodeKey.HashCode == parentKey.HashCode && modelNodeKey.InnerEntityKeys.Count == parentKey.InnerEntityKeys.Count)
                                {
                                    if (info.ParentEntityKey != null)
                                    {
                                        if (model.EqualsByKey(info.ParentEntityKey))
                                        {
                                            //create fields dictionary
                                            Dictionary<string, IField> fieldsDictionary = new Dictionary<string, IField>();
                                            // Builds a field lookup for this model covering every
                                            // field name used in the group; Distinct above keeps
                                            // Add from meeting a duplicate name.
                                            foreach (var f in fieldNames)
                                            {
                                                fieldsDictionary.Add(f, model.GetFieldByName(f));
                                            }

                                            if (fieldsDictionary.TryGetValue(info.EntityKey.FieldName, out var field))
                                            {
                                                // Gathers the field's items as candidates and counts
                                                // how many are present: intact items for model
                                                // fields, non-null items for plain multi fields.
                                                var dereferencedCount = 0;

                                                var idToExcludeList = new List<IUniqueInfo>();
                                                if (field is IMultiModelField multiModelField)
                                                {
                                                    idToExcludeList.AddRange(multiModelField.Items);
                                                    dereferencedCount = multiModelField.Items.Count(i => i.Deleted == DeletedState.Intact);

                                                }
                                                else if (field is ISingleModelField singleModelField)
                                                {
                                                    idToExcludeList.Add(singleModelField.Value);
                                                    dereferencedCount = singleModelField.Value.Deleted == DeletedState.Intact ? 1 : 0;
                                                }
                                                else if (field is IMultiField multiField)
                                                {
                                                    idToExcludeList.AddRange(multiField.Items);
                                                    dereferencedCount = multiField.Items.Count(i => i != null);
                                                }

                                                // This if has no braces and governs the whole
                                                // foreach below. When the saved CountIntacted
                                                // differs from the current count, no child under
                                                // this field matches for this key. Example: saved 3
                                                // with 4 intact items now gives no match.
                                                if (info.EntityKey.CountIntacted == dereferencedCount)

                                                    foreach (var id in idToExcludeList)
                                                    {
                                                        var uniqueKey = id.GetEntityKey();
                                                        var modelForCheck = id as Model;
                                                        // Items that are Models compare by EqualsByKey;
                                                        // other items compare their own entity key with
                                                        // Equals.
                                                        var equal = modelForCheck == null ? uniqueKey.Equals(info.EntityKey) : modelForCheck.EqualsByKey(info.EntityKey);
                                                        if (equal)
                                                        {
                                                            // Only IIdentifiable items can be recorded, since a
                                                            // Guid is needed for the pair.
                                                            if (id is IIdentifiable entity)
                                                            {
                                                                if (isBookmarks)
                                                                {
                                                                    var bookmark = project.EntityBookmarks.FirstOrDefault(b => b.Entity.Id == entity.Id);
                                                                    if (bookmark == null)
                                                                    {
                                                                        var sessionBookmark = session.EntityBookmarks.FirstOrDefault(s => s.Id == info.EntityBookmarkId);
                                                                        if (sessionBookmark != null)
                                                                        {
                                                                            // Same fallback id rule as for carved nodes: the
                                                                            // saved id is kept unless a project bookmark already
                                                                            // uses it, in which case the id is the maximum of
                                                                            // all session and project ids plus one.
                                                                            var maxBookmarkId = Math.Max(session.EntityBookmarks.Select(e => e.Id).DefaultIfEmpty(0).Max(), project.EntityBookmarks.Select(e => e.BookmarkId).DefaultIfEmpty(0).Max()) + 1;
                                                                            var currentBookmarkWithSameBookmarkId = project.EntityBookmarks.FirstOrDefault(b => b.BookmarkId == sessionBookmark.Id);
                                                                            var bookmarkId = currentBookmarkWithSameBookmarkId == null ? sessionBookmark.Id : maxBookmarkId;

                                                                            // The parent model is stored as EntityParent
                                                                            // together with the matched child.
                                                                            project.EntityBookmarks.Add(new EntityBookmark
                                                                            {
                                                                                BookmarkId = bookmarkId,
                                                                                CreationDate = new TimeStamp(sessionBookmark.CreationDate),
                                                                                Description = sessionBookmark.Description,
                                                                                EntityTypeName = sessionBookmark.EntityTypeName,
                                                                                LastModifiedDate = new TimeStamp(sessionBookmark.LastModifiedDate),
                                                                                Name = sessionBookmark.Name,
                                                                                Entity = entity,
                                                                                EntityParent = model,
                                                                                ProjectGuid = project.Guid
                                                                            });
                                                                        }
                                                                    }
                                                                }
                                                                guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(info, entity.Id));
                                                            }
                                                        }
                                                    }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Top-level key: the model itself must equal the saved
                                        // key.
                                        if (model.EqualsByKey(info.EntityKey))
                                        {
                                            if (isBookmarks)
                                            {
                                                var bookmark = project.EntityBookmarks.FirstOrDefault(b => b.Entity.Id == model.Id);
                                                if (bookmark == null)
                                                {
                                                    var sessionBookmark = session.EntityBookmarks.FirstOrDefault(s => s.Id == info.EntityBookmarkId);
                                                    if (sessionBookmark != null)
                                                    {
                                                        var maxBookmarkId = Math.Max(session.EntityBookmarks.Select(e => e.Id).DefaultIfEmpty(0).Max(), project.EntityBookmarks.Select(e => e.BookmarkId).DefaultIfEmpty(0).Max()) + 1;
                                                        var currentBookmarkWithSameBookmarkId = project.EntityBookmarks.FirstOrDefault(b => b.BookmarkId == sessionBookmark.Id);
                                                        var bookmarkId = currentBookmarkWithSameBookmarkId == null ? sessionBookmark.Id : maxBookmarkId;

                                                        project.EntityBookmarks.Add(new EntityBookmark
                                                        {
                                                            BookmarkId = bookmarkId,
                                                            CreationDate = new TimeStamp(sessionBookmark.CreationDate),
                                                            Description = sessionBookmark.Description,
                                                            EntityTypeName = sessionBookmark.EntityTypeName,
                                                            LastModifiedDate = new TimeStamp(sessionBookmark.LastModifiedDate),
                                                            Name = sessionBookmark.Name,
                                                            Entity = model,
                                                            ProjectGuid = project.Guid
                                                        });
                                                    }
                                                }
                                            }
                                            guidsToCheck.Add(new Tuple<NewSessionExcludedInfo, Guid>(info, model.Id));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Groups objects by key hash. The bucket list is created on first use and then appended
        /// to, so several objects can share one hash.
        /// </summary>
        private static void AddToHashcodeDictionary<T>(Dictionary<uint, List<T>> hashCodeDictionary, uint hashcode, T obj)
        {
            if (!hashCodeDictionary.TryGetValue(hashcode, out var list))
            {
                list = new List<T>();
                hashCodeDictionary.Add(hashcode, list);
            }
            list.Add(obj);
        }

        /// <summary>
        /// Resets the state that RestoreExcludedKeys is about to rebuild. In favorites mode it
        /// calls RemoveExclusion on top-level models and on carved, tagged, manual evidence and
        /// infected nodes, then removes every entity bookmark; inner models, meta-data and
        /// analytics are skipped. In exclusion mode it sets every entity it visits, including inner
        /// models, meta-data and analytics, to the opposite of CheckAllEntities.
        /// </summary>
        private static void RemoveAllExcudedFromProject(ProjectState projectState, bool isBookmarks = false)
        {
            var exclusionManager = isBookmarks ? ServiceManager.Get<ReportService>().EntityFavoritesManager : ServiceManager.Get<ReportService>().ExclusionManager;

            var viewsConfiguration = ConfigurationService.GetSection<ViewsConfiguration>();
            // Uses only the configured value. In favorites mode this value is never used, because
            // every branch there calls RemoveExclusion and continues.
            bool checkExclude = viewsConfiguration.CheckAllEntities;

            foreach (var collection in projectState.DataStore.Models)
            {
                foreach (Model item in collection)
                {
                    if (item != null)
                    {
                        if (isBookmarks)
                        {
                            exclusionManager.RemoveExclusion(item.Id);
                            // continue skips the inner-model loop below, so in favorites mode
                            // inner models keep their marks.
                            continue;
                        }

                        // here for better performance. we not using set exclude because it bring all childrens as well which can 
                        // cause items to be exclude/include even if they need not to
                        if (exclusionManager.IsExcluded(item.Id) == checkExclude)
                        {
                            // Only entities currently holding checkExclude are changed, so every
                            // visited entity ends at !checkExclude with at most one call.
                            exclusionManager.SetExcluded(item.Id, !checkExclude);
                        }

                        // The inner models are copied to a list before the loop, and each one is
                        // flipped the same way as its owner.
                        var innerModels = new List<Model>(item.GetInnerModels(false));

                        foreach (var innerM in innerModels)
                        {
                            if (innerM != null)
                            {
                                if (exclusionManager.IsExcluded(innerM.Id) == checkExclude)
                                {
                                    exclusionManager.SetExcluded(innerM.Id, !checkExclude);
                                }
                            }
                        }
                    }
                }
            }

            // Meta-data and analytics entities are reset only for exclusions; favorites mode does
            // not touch them here.
            if (!isBookmarks)
            {
                foreach (var metaData in projectState.DataStore.DeviceInfo)
                {
                    if (metaData != null)
                    {
                        if (exclusionManager.IsExcluded(metaData.Id) == checkExclude)
                        {
                            exclusionManager.SetExcluded(metaData.Id, !checkExclude);
                        }
                    }
                }

                foreach (var activity in projectState.DataStore.AnalyticsActivities)
                {
                    if (activity != null)
                    {
                        if (exclusionManager.IsExcluded(activity.ID) == checkExclude)
                        {
                            exclusionManager.SetExcluded(activity.ID, !checkExclude);
                        }
                    }
                }
                foreach (var email in projectState.DataStore.AnalyticsEmails.SelectMany(a => a.Value))
                {
                    if (email != null)
                    {
                        if (exclusionManager.IsExcluded(email.ID) == checkExclude)
                        {
                            exclusionManager.SetExcluded(email.ID, !checkExclude);
                        }
                    }
                }
                foreach (var phone in projectState.DataStore.AnalyticsPhones)
                {
                    if (phone != null)
                    {
                        if (exclusionManager.IsExcluded(phone.ID) == checkExclude)
                        {
                            exclusionManager.SetExcluded(phone.ID, !checkExclude);
                        }
                    }
                }
                foreach (var other in projectState.DataStore.AnalyticsOther.SelectMany(a => a.Value))
                {
                    if (other != null)
                    {
                        if (exclusionManager.IsExcluded(other.ID) == checkExclude)
                        {
                            exclusionManager.SetExcluded(other.ID, !checkExclude);
                        }
                    }
                }
            }

            foreach (var fs in projectState.DataStore.CarvedFileSystems.SelectMany(fs => fs.Children))
            {
                if (fs != null)
                {
                    if (isBookmarks)
                    {
                        exclusionManager.RemoveExclusion(fs.Id);
                        continue;
                    }

                    if (exclusionManager.IsExcluded(fs.Id) == checkExclude)
                    {
                        exclusionManager.SetExcluded(fs.Id, !checkExclude);
                    }
                }
            }

            foreach (var tag in projectState.DataStore.TaggedFiles.SelectMany(t => t))
            {
                if (tag != null)
                {
                    if (isBookmarks)
                    {
                        exclusionManager.RemoveExclusion(tag.Id);
                        continue;
                    }

                    if (exclusionManager.IsExcluded(tag.Id) == checkExclude)
                    {
                        exclusionManager.SetExcluded(tag.Id, !checkExclude);
                    }
                }
            }

            foreach (var fs in projectState.DataStore.ManualEvidenceFileSystems.SelectMany(t => t.Children))
            {
                if (fs != null)
                {
                    if (isBookmarks)
                    {
                        exclusionManager.RemoveExclusion(fs.Id);
                        continue;
                    }

                    if (exclusionManager.IsExcluded(fs.Id) == checkExclude)
                    {
                        exclusionManager.SetExcluded(fs.Id, !checkExclude);
                    }
                }
            }

            foreach (var node in projectState.DataStore.InfectedFiles)
            {
                if (node != null)
                {
                    if (isBookmarks)
                    {
                        exclusionManager.RemoveExclusion(node.Id);
                        continue;
                    }

                    if (exclusionManager.IsExcluded(node.Id) == checkExclude)
                    {
                        exclusionManager.SetExcluded(node.Id, !checkExclude);
                    }
                }
            }

            if (isBookmarks)
            {
                var count = projectState.EntityBookmarks.Count;
                // Removes from the last index down, so each RemoveAt leaves the positions still to
                // be removed unchanged.
                for (int i = count - 1; i >= 0; i--)
                {
                    projectState.EntityBookmarks.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Restores exclusions from position-based entries. First it snapshots the manager's
        /// currently excluded ids. Each entity located from a saved index gets checkExclude and is
        /// removed from the snapshot, and at the end every id left in the snapshot is set to
        /// !checkExclude. Example: excluded {a, b, c} with saved indexes resolving to b ends with b
        /// at checkExclude and a and c at !checkExclude. With no saved indexes, only that last step
        /// runs.
        /// </summary>
        public static void RestoreExcludedIndexes(ProjectState project, Session sessionToRestore)
		{
			if (project == null)
			{
				throw new ArgumentException("active project cannot be null");
			}

		    var viewsConfiguration = ConfigurationService.GetSection<ViewsConfiguration>();
		    bool checkExclude = viewsConfiguration.CheckAllEntities;

			var exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;
		    var allItems = new List<Guid>(exclusionManager.ExcludedItems);

			if (sessionToRestore.ExcludedIndexes != null && sessionToRestore.ExcludedIndexes.Count > 0)
			{
				TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionExcludedInfo"));

				// Only top-level model entries, grouped by model type; child message entries are
				// handled in the step below.
				var modelsKeyGroup = sessionToRestore.ExcludedIndexes.Where(i => i.Type == typeof(Model) && i.ParentObjectType == null).GroupBy(g => g.ObjectType);
				if (modelsKeyGroup.Any())
				{
					foreach (var keysOfModels in modelsKeyGroup)
					{
						var modelType = keysOfModels.Key;
						var indexes = new HashSet<int>(keysOfModels.Select(i => i.Index));
						// The first collection of exactly that type is used. Saved indexes beyond
						// its end never match, because the loop visits only existing positions.
						var collections = project.DataStore.Models.Where(i => i.ModelType == modelType);
						if (collections.Any())
						{
                            var collection = collections.First();
					        var modelsToExclude = new List<IIdentifiable>();

					        for (int i = 0; i < collection.Count; i++)
                            {
                                if (indexes.Contains(i))
                                {
                                    var item = (IIdentifiable)collection[i];
                                    modelsToExclude.Add(item);
                                    allItems.Remove(item.Id);
                                }
                            }

							if (modelsToExclude.Count > 0)
							{
								exclusionManager.SetExcluded(modelsToExclude, checkExclude);
							}
						}
					}
				}            

	            // Message entries have a parent and are grouped by ParentIndex, the chat's
	            // position in the Chat collection.
	            var messagesKeyGroup =
	                sessionToRestore.ExcludedIndexes.Where(i => i.ObjectType == typeof(InstantMessage) && i.ParentObjectType != null).GroupBy(
	                    g => g.ParentIndex);
				if (messagesKeyGroup.Any())
				{
				    var chatCollection =
				        project.DataStore.Models.FirstOrDefault(i => i.ModelType == typeof (Chat));
				    if (chatCollection != null)
				    {
                        var collection = chatCollection;
				        var messagesToExclude = new List<IIdentifiable>();

				        foreach (var keysOfMss in messagesKeyGroup)
				        {
                            var parentIdx = keysOfMss.Key;
				            // Parent positions past the end are skipped, as are message indexes
				            // past the chat's last message; all matched messages are applied in
				            // one call.
				            if (parentIdx <= collection.Count - 1)
				            {
                                var parent = collection[parentIdx] as Chat;
                                if (parent != (Chat)null)
                                {
                                    foreach (var info in keysOfMss)
                                    {
                                        if (info != null && info.Index <= (parent.Messages.Count - 1))
                                        {
                                            var m = parent.Messages[info.Index];
                                            messagesToExclude.Add(m);
                                            allItems.Remove(m.Id);
                                        }
                                    }
                                }
                            }
				        }

                        if (messagesToExclude.Count > 0)
                        {
                            exclusionManager.SetExcluded(messagesToExclude, checkExclude);
                        }
                    }
				}

				// Node entries grouped by Tag. A Tag starting with "Carved" names a carved file
				// system by the text after the first '.': "Carved.X" selects the one named "X".
				// Any other Tag names a tagged-file set; if no set matches, nodes stays null and
				// the group is skipped.
				var nodeKeyGroup = sessionToRestore.ExcludedIndexes.Where(i => i.Type == typeof(Node)).GroupBy(g => g.Tag);
				foreach (var keysOfNode in nodeKeyGroup)
				{
				    Utils.Collections.IReadOnlyCollection<Node> nodes = null;
				    var name = keysOfNode.Key;
					if (name.StartsWith("Carved"))
					{
						var id = name.Split('.')[1];
						// The indexer is used directly, so a carved file system with that name
						// must exist.
						nodes = project.DataStore.CarvedFileSystems[id].Children;
						
					}
					else
					{
						var taggedNodes = project.DataStore.TaggedFiles.Where(i => i.Name == name);
						nodes = taggedNodes.FirstOrDefault();
					}

				    if (nodes != null && nodes.Count != 0)
				    {
				        var nodesToExclude = new List<IIdentifiable>();
				        var indexes = new HashSet<int>(keysOfNode.Select(i => i.Index));

				        for (int j = 0; j < nodes.Count; j++)
                        {
                            if (indexes.Contains(j))
                            {
                                var item = nodes[j];
                                allItems.Remove(item.Id);
                                nodesToExclude.Add(item);
                            }
                        }

				        if (nodesToExclude.Count > 0)
				        {
				            exclusionManager.SetExcluded(nodesToExclude, checkExclude);
				        }
				    }
				}
                
				// Activity entries index the flat activity list. SetExcluded is called even when
				// no index matched, with an empty list.
				var analyticsActivitiesKeys = sessionToRestore.ExcludedIndexes.Where(i => i.Type == typeof(AnalyticsActivity));
				if (analyticsActivitiesKeys.Any())
				{
					var indexes = new HashSet<int>(analyticsActivitiesKeys.Select(i => i.Index));
					var analyticsToExclude = new List<Guid>();
					for (int i = 0; i < project.DataStore.AnalyticsActivities.Count; i++)
					{
						if (indexes.Contains(i))
						{
							var activity = project.DataStore.AnalyticsActivities[i];
                            analyticsToExclude.Add(activity.ID);
                            allItems.Remove(activity.ID);
						}
					}

					exclusionManager.SetExcluded(analyticsToExclude, checkExclude);
				}

				// Same position matching over the phone activity list.
				var analyticsPhonesKeys = sessionToRestore.ExcludedIndexes.Where(i => i.Type == typeof(AnalyticsActivityPhone));
				if (analyticsPhonesKeys.Any())
				{
					var indexes = new HashSet<int>(analyticsPhonesKeys.Select(i => i.Index));
					var phonesToExclude = new List<Guid>();
					for (int i = 0; i < project.DataStore.AnalyticsPhones.Count; i++)
					{
						if (indexes.Contains(i))
						{
							var phone = project.DataStore.AnalyticsPhones[i];
                            phonesToExclude.Add(phone.ID);
                            allItems.Remove(phone.ID);
						}
					}

					exclusionManager.SetExcluded(phonesToExclude, checkExclude);
				}

				// Email entries index one list inside the per-key email dictionary, selected by
				// Tag.
				var analyticsEmailsKeysGroup = sessionToRestore.ExcludedIndexes.Where(i => i.Type == typeof(AnalyticsActivityEmail)).GroupBy(g => g.Tag);
				foreach (var keysOfNode in analyticsEmailsKeysGroup)
				{
					var name = keysOfNode.Key;

					var indexes = new HashSet<int>(keysOfNode.Select(i => i.Index));
                    List<AnalyticsActivityEmail> nodes;
					//if no such key found - means meta data probably wasn't imported yet, or no longer available.. so don't exclude
					if (!project.DataStore.AnalyticsEmails.TryGetValue(name, out nodes))
					{
						continue;
					}

				    var nodesToExclude = new List<Guid>();

					for (int i = 0; i < nodes.Count; i++)
					{
						if (indexes.Contains(i))
						{
							var node = nodes[i];
						    nodesToExclude.Add(node.ID);
                            allItems.Remove(node.ID);
						}
					}

                    if (nodesToExclude.Count > 0)
                    {
                        exclusionManager.SetExcluded(nodesToExclude, checkExclude);
                    }
				}

				// The Tag must parse as an ActivityType to select a list in the per-type
				// dictionary; tags that do not parse are skipped.
				var analyticsOtherKeysGroup = sessionToRestore.ExcludedIndexes.Where(i => i.Type == typeof(AnalyticsActivityOther)).GroupBy(g => g.Tag);
				foreach (var keysOfNode in analyticsOtherKeysGroup)
				{
					var name = keysOfNode.Key;

					ActivityType typeh;
					var isParsed = Enum.TryParse(name, out typeh);
					if (isParsed)
					{
						var indexes = new HashSet<int>(keysOfNode.Select(i => i.Index));

					    List<AnalyticsActivityOther> nodes;
						//if no such key found - means meta data probably wasn't imported yet, or no longer available.. so don't exclude
						isParsed = project.DataStore.AnalyticsOther.TryGetValue(typeh, out nodes);
						if (!isParsed)
						{
							continue;
						}

					    var nodesToExclude = new List<Guid>();

						for (int i = 0; i < nodes.Count; i++)
						{
							if (indexes.Contains(i))
							{
								var node = nodes[i];
							    nodesToExclude.Add(node.ID);
                                allItems.Remove(node.ID);
							}
						}

                        if (nodesToExclude.Count > 0)
                        {
                            exclusionManager.SetExcluded(nodesToExclude, checkExclude);
                        }
					}
				}

                // Positions refer to project.EntityBookmarks as it stands when this runs.
                // Bookmarks must already be restored in saved order for these indexes to point at
                // the same entries.
                var bookmarksKeys = sessionToRestore.ExcludedIndexes.Where(i => i.Type == typeof(EntityBookmark));
                if (bookmarksKeys.Any())
                {
                    var indexes = new HashSet<int>(bookmarksKeys.Select(i => i.Index));

                    var bookmarksToExclude = new List<Guid>();

                    for (int i = 0; i < project.EntityBookmarks.Count; i++)
                    {
                        if (indexes.Contains(i))
                        {
                            var bookmark = project.EntityBookmarks[i];
                            bookmarksToExclude.Add(bookmark.Id);
                            allItems.Remove(bookmark.Id);
                        }
                    }

                    exclusionManager.SetExcluded(bookmarksToExclude, checkExclude);
                }

                // Same position matching over the device-info list.
                var deviceInfoKeys = sessionToRestore.ExcludedIndexes.Where(i => i.Type == typeof(MetaDataField));
                if (deviceInfoKeys.Any())
                {
                    var indexes = new HashSet<int>(deviceInfoKeys.Select(i => i.Index).ToList());

                    var deviceInfoToExclude = new List<Guid>();

                    for (int i = 0; i < project.DataStore.DeviceInfo.Count; i++)
                    {
                        if (indexes.Contains(i))
                        {
                            var data = project.DataStore.DeviceInfo[i];
                            deviceInfoToExclude.Add(data.Id);
                            allItems.Remove(data.Id);
                        }
                    }

                    exclusionManager.SetExcluded(deviceInfoToExclude, checkExclude);
                }
			}

		    // Runs whether or not saved indexes existed: ids in the snapshot that were not
		    // restored above end at !checkExclude.
		    exclusionManager.SetExcluded(allItems, !checkExclude);
		}

        /// <summary>
        /// Replaces all sort descriptions for the project with the saved ones. After the membership
        /// check, existing sortings are always removed, even when the session has none to add.
        /// </summary>
        public static void RestoreSortings(ProjectState project, Session sessionToRestore)
        {
            if (project == null)
            {
                throw new ArgumentException("active project cannot be null");
            }

            if (!ProjectService.Projects.Contains(project))
            {
                return;
            }

            SortManager.RemoveAllSortings(project.Guid);
            if (sessionToRestore.Sortings == null)
                return;

            if (sessionToRestore.Sortings.Count() == 0)
                return;

            TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionSortings"));
            foreach (SessionSortingsInfo info in sessionToRestore.Sortings)
            {
                // legacy session compatibility
                if (info.ModelType == null)
                {
                    // Entries without a ModelType get one from their CategoryField. "Image",
                    // "Audio", "Text" and "Video" map to Node and drop every "Node." from the
                    // property name, so "Node.Size" becomes "Size". "EntityBookmark" maps to
                    // EntityBookmark, and other categories keep a null ModelType. The change is
                    // made on the session's own info object.
                    switch (info.CategoryField)
                    {
                        case "Image":
                        case "Audio":
                        case "Text":
                        case "Video":
                            info.ModelType = typeof(Node);
                            if (info.PropertyName.IndexOf("Node.") >= 0)
                            {
                                info.PropertyName = info.PropertyName.Replace("Node.", "");
                            }
                            break;
                        case "EntityBookmark":
                            info.ModelType = typeof(EntityBookmark);
                            break;
                    }
                }

                // Entries are added in saved order, so the project keeps that order.
                SortManager.AddSortDescription(project.Guid,
                                               info.ModelType,
                                               info.PropertyName,
                                               info.SortOrder,
                                               info.CategoryName,
                                               info.CategoryField);
            }
        }

        /// <summary>
        /// Applies the saved time zone and daylight-saving flag to the data store. Nothing changes
        /// when the setting is null or its ZoneId is empty. The trace line is written whenever the
        /// setting exists, even if ZoneId is empty.
        /// </summary>
        public static void RestoreUtcSettings(ProjectState project, Session sessionToRestore)
        {
            if (project == null)
            {
                throw new ArgumentException("active project cannot be null");
            }

            if (!ProjectService.Projects.Contains(project))
            {
                return;
            }

            if (sessionToRestore.UtcZoneSetting != null)
            {
                TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionTimeZones"));
                if (!string.IsNullOrEmpty(sessionToRestore.UtcZoneSetting.ZoneId))
                {
                    TimeZoneInfo timeZoneInfo = TimeZoneService.GetTimeZoneById(sessionToRestore.UtcZoneSetting.ZoneId);
                    // Both values are written together, after the zone lookup, so the flag never
                    // changes without the zone.
                    project.DataStore.EnableDaylightSavings = sessionToRestore.UtcZoneSetting.EnableDaylights;
                    project.DataStore.TimeZoneInfo = timeZoneInfo;
                }
            }
        }

        /// <summary>
        /// Applies saved translations to models found by entity key. Translation infos are grouped
        /// by the model type of their key. Within each matching collection, every model is compared
        /// with every info in the group, and each match imports all of that info's translations. A
        /// translation key is a dot-separated path: earlier parts step from model to model, and the
        /// last part names the field passed to TranslationService.
        /// </summary>
        public static void RestoreTranslationsByKeys(ProjectState project, Session session)
        {
            if (project == null)
            {
                throw new ArgumentException("active project cannot be null");
            }

            if (!ProjectService.Projects.Contains(project))
            {
                return;
            }

            if (session.TranslationKeys != null && session.TranslationKeys.Count > 0)
            {
                TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionTranslations"));

                List<IGrouping<ModelType, NewSessionTranslationInfo>> groups = new List<IGrouping<ModelType, NewSessionTranslationInfo>>(session.TranslationKeys.GroupBy(t => ((SessionModelType)t.ModelKey.Type).ModelType));
                foreach (IGrouping<ModelType, NewSessionTranslationInfo> group in groups)
                {
                    var collection = project.DataStore.Models.FirstOrDefault(c => c.ModelType.Name == group.Key.ToString());
                    List<NewSessionTranslationInfo> items = new List<NewSessionTranslationInfo>(group);

                    if (collection != null)
                    {
                        foreach (Model model in collection)
                        {
                            foreach (NewSessionTranslationInfo info in items)
                            {
                                if (model.EqualsByKey(info.ModelKey))
                                {
                                    foreach (KeyValuePair<string, TranslationData> translation in info.Translations)
                                    {
                                        // Walks the path one part at a time. A part naming a
                                        // single-model field moves to that field's model; a part
                                        // "Name+N" moves to item N of the multi-model field Name.
                                        // Example: "Attachments+2.FileName" moves to the third
                                        // attachment and imports for its "FileName" field. A part
                                        // matching neither leaves currentModel unchanged.
                                        var keyParts = translation.Key.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                        var owner = model;

                                        var currentModel = model;
                                        for (int i = 0; i < keyParts.Length; i++)
                                        {
                                            var id = keyParts[i];
                                            if (i == keyParts.Length - 1)
                                            {
                                                // OwnerID is always the top-level model, while the
                                                // import targets the model reached by the path.
                                                // OwnerID is written onto the session's own
                                                // TranslationData object.
                                                translation.Value.OwnerID = owner.Id;
                                                TranslationService.ImportTranslationData(currentModel.Id, id, translation.Value);
                                            }
                                            else
                                            {
                                                var field = currentModel.GetFieldByName(id);
                                                var singleField = field as ISingleModelField;
                                                if (singleField != null)
                                                {
                                                    currentModel = singleField.Value;
                                                }
                                                else
                                                {
                                                    var multipleids = id.Split(new[] { "+" }, StringSplitOptions.None);
                                                    if (multipleids.Length == 2)
                                                    {
                                                        field = currentModel.GetFieldByName(multipleids[0]);
                                                        var multipleField = field as IMultiModelField;
                                                        if (multipleField != null)
                                                        {
                                                            var index = Int32.Parse(multipleids[1]);
                                                            currentModel = multipleField.Items.ElementAt(index);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Position-based counterpart of RestoreTranslationsByKeys. Each entry names a collection
        /// by ObjectType and a model by Index; entries at or past the collection's end are skipped,
        /// and translation paths are walked the same way.
        /// </summary>
        public static void RestoreTranslations(ProjectState project, Session sessionToRestore)
        {
            if (project == null)
            {
                throw new ArgumentException("active project cannot be null");
            }

            if (!ProjectService.Projects.Contains(project))
            {
                return;
            }

            if (sessionToRestore.Translations != null && sessionToRestore.Translations.Count > 0)
            {
                TraceService.Trace(TraceLevel.Info, "Restore translations ...");
                foreach (SessionTranslationInfo sessionTranslationInfo in sessionToRestore.Translations)
                {
                    // The indexer by ObjectType is used directly, so the store must hold a
                    // collection for every saved type.
                    var modelCollections = project.DataStore.Models[sessionTranslationInfo.ObjectType];
                    if (sessionTranslationInfo.Index < modelCollections.Count)
                    {
                        var model = (Model)modelCollections[sessionTranslationInfo.Index];
                        foreach (KeyValuePair<string, TranslationData> translation in sessionTranslationInfo.Translations)
                        {
                            var keyParts = translation.Key.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                            var owner = model;
                            var currentModel = model;
                            for (int i = 0; i < keyParts.Length; i++)
                            {
                                var id = keyParts[i];
                                if (i == keyParts.Length - 1)
                                {
                                    translation.Value.OwnerID = owner.Id;
                                    TranslationService.ImportTranslationData(currentModel.Id, id, translation.Value);
                                }
                                else
                                {
                                    var field = currentModel.GetFieldByName(id);
                                    var singleField = field as ISingleModelField;
                                    if (singleField != null)
                                    {
                                        currentModel = singleField.Value;
                                    }
                                    else
                                    {
                                        var multipleids = id.Split(new[] { "+" }, StringSplitOptions.None);
                                        if (multipleids.Length == 2)
                                        {
                                            field = currentModel.GetFieldByName(multipleids[0]);
                                            var multipleField = field as IMultiModelField;
                                            if (multipleField != null)
                                            {
                                                var index = Int32.Parse(multipleids[1]);
                                                currentModel = multipleField.Items.ElementAt(index);
                                            }
                                        }
                                    }
                                }
                            }
                        }                        
                    }
                }
            }
        }

		/// <summary>
		/// Finds the session saved for a dump by file name: the MD5 hex of the lowercased dump
		/// path. Returns false when no such file is in the sessions folder or when LoadSession
		/// returns null.
		/// </summary>
		private static bool TryLoadSession(string dumpAbsolutePath, out Session dumpSession, ProjectState projectState = null)
		{			
			string dumpUfdHash = GetPathMd5(dumpAbsolutePath);            			
			// File names are lowercased before comparing with the hash, which GetPathMd5 produces
			// in lowercase hex; the first match wins.
			var sessionFile =
				Directory.GetFiles(ServiceManager.Get<ApplicationService>().SessionsPath, "*.pas")
				.Select(f => Path.GetFileNameWithoutExtension(f)).FirstOrDefault(
					f => dumpUfdHash == f.ToLower());

			if (String.IsNullOrEmpty(sessionFile))
			{
				dumpSession = null;
				return false;
			}
			
			string sessionPath = GetSessionFullPath(sessionFile);

			dumpSession = LoadSession(sessionPath,projectState);
			return dumpSession != null;
		}

		/// <summary>
		/// Lazy sequence that converts saved hex bookmarks to HexBookmark objects. The trace line
		/// is written when enumeration starts and at least one saved bookmark exists.
		/// </summary>
		private static IEnumerable<HexBookmark> GetHexBookmarks(ProjectState projectState, Session session)
		{
		    var store = projectState.DataStore;
            if (session.Bookmarks != null && session.Bookmarks.Count > 0)
            {
                TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionHexBookmarks"));
                foreach (var sessionBookmark in session.Bookmarks)
			    {
                    HexBookmark bookmark = null;
                    // MemorySession2MemoryRange pops offsets from the saved stack as it walks, so
                    // conversion consumes the bookmark's stored offsets. A null result, from a
                    // negative offset or a failed walk, drops the bookmark with a warning.
                    Data.Memory.MemoryRange parentMemoryRange = SessionManager.MemorySession2MemoryRange(store, sessionBookmark.Memory);
                    if (parentMemoryRange == null)
                    {
                        TraceService.Trace(TraceLevel.Warning, "Failed to import bookmark {0}",
                                            sessionBookmark);
                    }
                    else
                    {
                        bookmark = new HexBookmark(sessionBookmark.Description,
                                sessionBookmark.Notes,
                                parentMemoryRange,
                                sessionBookmark.Offset,
                                sessionBookmark.Length,
                                sessionBookmark.BgColor,
                                sessionBookmark.TextColor,
                                sessionBookmark.TextValue);
                    }
                    if (bookmark != null)
                        yield return bookmark;
                }
            }
		}

		#endregion

		#region Save to File System

		/// <summary>
		/// Creates or overwrites the file and writes two objects in order: the entry assembly's
		/// version as a string, then the session. LoadSession and CheckVersion read this same
		/// layout back. Failures are traced and logged only: nothing is shown to the user and no
		/// exception leaves the method.
		/// </summary>
		public static void SaveSession(string filename, Session session)
		{
			Stream stream = null;
			try
			{
				IFormatter formatter = new BinaryFormatter();

				// Version 
				stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Write);
				// The header is written as a string, so CheckVersion takes its Version.Parse
				// branch for files written here.
				formatter.Serialize(stream, Assembly.GetEntryAssembly().GetName().Version.ToString());

				// Session data
				formatter.Serialize(stream, session);
			}
			catch (Exception e)
			{
				TraceService.Trace(TraceLevel.Error, e.Message);
				ServiceLog.Error(e);
			}
			finally
			{
				if (stream != null)
				{
					// Flush runs before Close in the finally block, so buffered bytes are written
					// even after an error.
					stream.Flush();
					stream.Close();
				}
			}
		}

		/// <summary>
		/// Saves session for each dump.
		/// </summary>
        public static void SaveCrashedSession(Dictionary<ProjectState, Session> projects)
		{
			// Rewrites the recovery list. It is cleared; then, for each project whose lowercased
			// file path ends with "ufd", the session is saved under the MD5 name of that path and
			// the lowercased path is recorded. Projects with a null path or another extension are
			// not saved and drop out of the list. The configuration is saved once at the end.
			var config = ConfigurationService.GetSection<CrashInfoConfiguration>();
			config.RecentDumpsPath.Clear();

			foreach (var kvp in projects)
			{
				var dumpPath = kvp.Key.FilePath;
				var session = kvp.Value;
				// The lowercased path is both hashed and stored, and GetPathMd5 lowercases again,
				// so TryLoadSession computes the same name from the stored path.
				var dumpFileName = (dumpPath != null ? dumpPath.ToLower() : String.Empty);
				if (dumpFileName.EndsWith("ufd"))
				{
					string dumpUfdHash = GetPathMd5(dumpFileName);
					string sessionPath = GetSessionFullPath(dumpUfdHash);

					SaveSession(sessionPath, session);

					config.RecentDumpsPath.Add(new StringConfiglet { Item = dumpFileName });
				}
			}
			config.Save();			
		}

		/// <summary>
		/// Example: "abc" becomes Path.Combine(SessionsPath, "abc.pas").
		/// </summary>
		private static string GetSessionFullPath(string sessionFileName)
		{
			string dirPath = ServiceManager.Get<ApplicationService>().SessionsPath;
			return Path.Combine(dirPath, sessionFileName + "." + EXTENSION);
		}

		private static string GetPathMd5(string dumpPath)
		{
			// Hashes the UTF-8 bytes of the lowercased path, so paths differing only in letter
			// case map to the same name. The 16 MD5 bytes become 32 lowercase hex digits, two per
			// byte; byte 0x0A becomes "0a".
			byte[] hash = _md5.ComputeHash(Encoding.UTF8.GetBytes(dumpPath.ToLower()));
			var strBuilder = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				strBuilder.Append(hash[i].ToString("x2"));
			}
			return strBuilder.ToString();
		}
		#endregion

		/// <summary>
		/// Hashes the file's contents, not its path, with the caller's algorithm and returns
		/// lowercase hex. Any failure to open or read the file returns an empty string.
		/// </summary>
		public static string GetDumpHash(string dumpPath, HashAlgorithm algorithm)
		{
			try
			{
				using (Stream stream = File.OpenRead(dumpPath))
				{
					byte[] bytes = algorithm.ComputeHash(stream);
	    
					return string.Join("", bytes.Select(b => b.ToString("x2")).ToArray());
				}
			}
			catch (Exception)
			{
				return String.Empty;
			}
		}
		#endregion

		#region Static Methods

		/// <summary>
		/// Encodes where a memory range sits as a stack of positions that MemorySession2MemoryRange
		/// can walk back down. For a MemoryNode it pushes the node's position in its parent at each
		/// level. It then pushes the top node's position in the image list (ImageNode type) or in
		/// the store's memory ranges. For any other range, the owning Node is walked up the same
		/// way, ending with its file system's position, and the top position is pushed last so it
		/// pops first.
		/// </summary>
		public static SessionMemory MemoryRange2MemorySession(Data.Store.DataStore ds, Data.Memory.MemoryRange sourceMemoryRange, MemoryType memoryType)
		{
			SessionMemory ret;

			// create memory offsets stack
			MemoryNode sourceMemoryNode = sourceMemoryRange as MemoryNode;
			var memoryOffsets = new Stack<int>();
			if (sourceMemoryNode != null)
			{
				// push parents offsets
				while (sourceMemoryNode.Parent != null)
				{
					// Example: a node at position 3, under a child at position 0, under root range
					// 2, pushes 3, 0, then 2. Decoding pops 2, 0, 3 and walks root, child, node.
					int myOffsetInsideParent = sourceMemoryNode.Parent.Children.IndexOf(sourceMemoryNode);
					memoryOffsets.Push(myOffsetInsideParent);
					sourceMemoryNode = sourceMemoryNode.Parent;
				}
				int topParentMemOffset;
				if (memoryType == MemoryType.ImageNode)
				{
					var images = new List<MemoryNode>(from img in ds.Images select img.Memory);
					// IndexOf returns -1 when the node is not among the images' memories. Decoding
					// treats a negative first offset as unresolvable and returns null.
					topParentMemOffset = images.IndexOf(sourceMemoryNode);
					ret = new SessionMemory(MemoryType.ImageNode, memoryOffsets);
				}
				else
				{
					topParentMemOffset = ds.MemoryRanges.IndexOf(sourceMemoryNode);
					ret = new SessionMemory(MemoryType.MemoryNode, memoryOffsets);
				}
				memoryOffsets.Push(topParentMemOffset);
			}
			else
			{
				// This path casts Owner to Node, so a non-MemoryNode range must be owned by a
				// Node.
				Node sourceNode = (Node)sourceMemoryRange.Owner;
				// push parents offsets
				while (sourceNode.Parent != null)
				{
					int myOffsetInsideParent = sourceNode.Parent.Children.IndexOf(sourceNode);
					memoryOffsets.Push(myOffsetInsideParent);
					sourceNode = sourceNode.Parent;
				}
				int fsOffset = ds.FileSystems.IndexOf(sourceNode.FileSystem);
				memoryOffsets.Push(fsOffset);
				ret = new SessionMemory(MemoryType.File, memoryOffsets);
			}
			return ret;
		}

		/// <summary>
		/// Same encoding as the MemoryType overload, but the image is chosen by Guid. When an image
		/// with that Guid exists, its position in ds.Images is stored as ImageNode; otherwise the
		/// top node's position in ds.MemoryRanges is stored as MemoryNode. A null range returns
		/// null: the as-cast yields null, and the else branch checks for it.
		/// </summary>
		public static SessionMemory MemoryRange2MemorySession(Data.Store.DataStore ds, Data.Memory.MemoryRange sourceMemoryRange, Guid id)
		{
			SessionMemory ret;

			// create memory offsets stack
			MemoryNode sourceMemoryNode = sourceMemoryRange as MemoryNode;
			var memoryOffsets = new Stack<int>();
			if (sourceMemoryNode != null)
			{
				// push parents offsets
				while (sourceMemoryNode.Parent != null)
				{
					int myOffsetInsideParent = sourceMemoryNode.Parent.Children.IndexOf(sourceMemoryNode);
					memoryOffsets.Push(myOffsetInsideParent);
					sourceMemoryNode = sourceMemoryNode.Parent;
				}
				int topParentMemOffset;
				// HexBookmarks2SessionBookmarks passes Guid.Empty, so the MemoryNode branch is
				// taken unless an image has an empty Guid.
				var image = ds.Images.FirstOrDefault(img => img.Guid == id);
				if (image != null)
				{
					topParentMemOffset = ds.Images.IndexOf(image);
					ret = new SessionMemory(MemoryType.ImageNode, memoryOffsets);
				}
				else
				{
					topParentMemOffset = ds.MemoryRanges.IndexOf(sourceMemoryNode);
					ret = new SessionMemory(MemoryType.MemoryNode, memoryOffsets);
				}
				memoryOffsets.Push(topParentMemOffset);
			}
			else
			{
				if (sourceMemoryRange == null)
				{
					return null;
				}
				Node sourceNode = (Node)sourceMemoryRange.Owner;
				// push parents offsets
				while (sourceNode.Parent != null)
				{
					int myOffsetInsideParent = sourceNode.Parent.Children.IndexOf(sourceNode);
					memoryOffsets.Push(myOffsetInsideParent);
					sourceNode = sourceNode.Parent;
				}
				int fsOffset = ds.FileSystems.IndexOf(sourceNode.FileSystem);
				memoryOffsets.Push(fsOffset);
				ret = new SessionMemory(MemoryType.File, memoryOffsets);
			}
			return ret;
		}

		/// <summary>
		/// Decodes a SessionMemory back to a range by popping offsets. The first offset selects a
		/// file system, image or top memory range according to MemType; each following one selects
		/// a child. The walk consumes the stack. Any exception, such as an offset past the end or a
		/// missing stack, is traced as a warning instead of thrown.
		/// </summary>
		public static Data.Memory.MemoryRange MemorySession2MemoryRange(Data.Store.DataStore ds, SessionMemory sessionMemory)
		{
			Data.Memory.MemoryRange retVal = null;
            try
            {
                int currentOffset = sessionMemory.Offsets.Pop();
                // A negative first offset comes from IndexOf not finding the top item during
                // encoding, and means the location cannot be resolved.
                if (currentOffset < 0)
                {
                    return null;
                }
                if (sessionMemory.MemType == MemoryType.File)
                {
                    var stack = sessionMemory.Offsets;
                    Node nodeToUse = ds.FileSystems[currentOffset];
                    while (stack.Count > 0)
                    {
                        int offset = stack.Pop();
                        nodeToUse = nodeToUse.Children[offset];
                    }
                    // For files, the range returned is the Data of the node reached by the walk.
                    retVal = nodeToUse.Data;
                }
                else
                {
                    //can be either memory nodes or image
                    if (sessionMemory.MemType == MemoryType.ImageNode)
                    {
                        retVal = ds.Images[currentOffset].Memory;
                    }
                    else
                    {
                        retVal = ds.MemoryRanges[currentOffset];
                    }
                    // Memory and image paths walk MemoryNode children, so the cast requires each
                    // intermediate range to be a MemoryNode.
                    while (sessionMemory.Offsets.Count > 0)
                    {
                        currentOffset = sessionMemory.Offsets.Pop();
                        retVal = ((MemoryNode)retVal).Children[currentOffset];
                    }
                }
            }
            catch (Exception)
            {
                TraceService.Trace(TraceLevel.Warning, "Failed to import session memory");
            }
			return retVal;
		}

		/// <summary>
		/// Serialize all bookmarks given a project state
		/// </summary>
		/// <param name="projectState">project</param>
		/// <returns>session bookmarks</returns>
		public static IEnumerable<SessionBookmark> HexBookmarks2SessionBookmarks(ProjectState projectState)
		{
            // Lazily converts the project's HexBookmark models to SessionBookmark records, copying
            // each field value and encoding the source range through the Guid overload;
            // GetHexBookmarks performs the reverse.
            var ds = projectState.DataStore;
		    var hexBookmarks = from b in projectState.DataStore.Models[typeof (HexBookmark)].Cast<HexBookmark>() select b;
			foreach (var bookmark in hexBookmarks)
			{
				var sessionBookmark = new SessionBookmark
				{
					Description = bookmark.Content.Value,
					Notes = bookmark.Notes.Value,
					Length = bookmark.Length.Value,
					BgColor = bookmark.BgColor,
					TextColor = bookmark.TextColor,
                    Offset = bookmark.Offset.Value,
                    Memory = MemoryRange2MemorySession(ds, bookmark.Source.Value, Guid.Empty),
					TextValue = bookmark.TextValue.Value
				};
				yield return sessionBookmark;
			}
		}
		#endregion
	}
}
