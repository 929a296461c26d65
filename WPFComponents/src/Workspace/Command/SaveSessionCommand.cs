/*
 * Builds a session object from an open project and writes it to a file the user picks. Run and the
 * one-argument SaveSession open a save dialog. Only when the user confirms does the call reach the
 * private SaveSession, which calls CreateSession, writes through SessionManager and clears the
 * project's dirty mark. PrepareProjectSearches calls CreateSession directly for every project that
 * has a file path. CreateSession combines several kinds of project state into one Session: hex
 * searches, open views, exclusions, bookmarks, favorites, sortings, watch lists, case fields, time
 * zone, location addresses, translations and current settings. Several of those parts come from
 * iterator methods, so they read the project only when the session is enumerated.
 */
#region Usings

using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using WPFComponents.Services.ProjectTree;
using WPFComponents.ViewModels.Tree;
using System.Windows;
using WPFComponents.ModelPresenter;
using Services.Logger;
using System.Linq;
using System.Text;
using Logic.Sessions;
using Infrastructure;
using WPFComponents.Services.Document;
using WPFComponents.Core;
using WPFComponents.DataDisplay;
using WPFComponents.DataDisplay.Hex;
using System;
using Data.Files;
using System.Collections.Generic;
using System.IO;
using Data;
using Data.EntityKey;
using Data.Memory;
using Infrastructure.Interfaces.Tree;
using WPFComponents.DataDisplay.ConversationView;
using Logic.Services.Media;
using Services.Helpers;
using Services.Configuration;
using Logic.Services.Project;
using Zalvetor.Logger;
using Logic.Services.BitDefender;
using Services.Application;
using Data.Models;
using Data.Core;
using Logic.Services.ManualEvidence;
using WPFComponents.ConfigurationSettings.ViewModels;
using Utils.Collections;
using Data.Store;
using WPFComponents.DataDisplay.Hex.Search.Data;
using WPFComponents.DataDisplay.Hex.Search.Regex;
using WPFComponents.DataDisplay.Hex.Search.String;

#endregion

namespace WPFComponents.Workspace.Command
{
    /// <summary>
    /// Command whose Run saves the active project's session; the class keeps no per-instance state,
    /// and all work goes through its static members.
    /// </summary>
    public class SaveSessionCommand : ICommand
    {
        /// <summary>
        /// Resolved once when the type is first used and shared by every static method here; it
        /// maps memory nodes and file nodes back to project tree nodes for hex searches and view
        /// descriptions.
        /// </summary>
        private static readonly ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();

        /// <summary>
        /// Save active project in a file
        /// </summary>
        /// <param name="projectState"></param>
        public static void SaveSession(ProjectState projectState)
        {
            // A project counts as a report only when Device is exactly the string REPORT; the
            // comparison is case-sensitive.
            var isReport = projectState.Device == "REPORT";

            // Reports and never-saved projects get a name made from the project name by
            // PathHelper.GetSafeFileName. Otherwise the existing file's name without its extension
            // is reused, e.g. a FilePath ending in alpha.dat proposes alpha.
            var fileName = isReport || string.IsNullOrEmpty(projectState.FilePath) ? PathHelper.GetSafeFileName(projectState.Name) : Path.GetFileNameWithoutExtension(projectState.FilePath);

            // Without a FilePath, the folder comes from the image whose FileFullName sorts first,
            // so this branch needs at least one image in the data store, or First throws
            // InvalidOperationException. A report that has a FilePath still starts in that file's
            // folder.
            var currentDirectory = string.IsNullOrEmpty(projectState.FilePath)
                ? Path.GetDirectoryName(projectState.DataStore.Images.OrderBy(c => c.FileFullName).First().File)
                : Path.GetDirectoryName(projectState.FilePath);

            // A null directory is replaced by an empty string because Path.Combine rejects null.
            // Only the file-name part of this path is used below, which here just appends the
            // extension, giving for example alpha.pas.
            var defaultPath = Path.Combine(currentDirectory ?? string.Empty, fileName + ".pas");

            // The filter limits the picker to .pas files; the dialog opens in the project's folder
            // with the proposed name already filled in.
            var saveSerssionDialog = new SaveFileDialog
            {
                Filter = @"Physical Analyzer Session Files (*.pas)|*.pas",
                InitialDirectory = currentDirectory,
                FileName = Path.GetFileName(defaultPath)
            };

            // Cancelling the dialog writes nothing and leaves the project's dirty state untouched.
            if(saveSerssionDialog.ShowDialog() == DialogResult.OK)
            {
                // An OK result with an empty file name is ignored before any session data is
                // collected.
                if (!string.IsNullOrEmpty(saveSerssionDialog.FileName))
                {
                    // The overload that takes a path does the collection, the write and the
                    // dirty-state update.
                    SaveSession(projectState, saveSerssionDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Saves whichever project ProjectService reports as active, going through the same file
        /// dialog as the public SaveSession.
        /// </summary>
        public void Run()
        {
            SaveSession(ProjectService.ActiveProject);
        }

        /// <summary>
        /// Order matters: the session is built, then written to targetPath, and only then is the
        /// project removed from the dirty set. If building or writing throws, the last step never
        /// runs and the project stays marked dirty.
        /// </summary>
        private static void SaveSession(ProjectState projectState, string targetPath)
        {
            var session = CreateSession(projectState);
            SessionManager.SaveSession(targetPath, session);
            SessionService.RemoveDirtyProject(projectState);
        }

        /// <summary>
        /// Creates a session object fromt the active project
        /// </summary>
        /// <param name="activeProject">The project we want to parse for info</param>
        /// <returns>A session object containing all required data for re-creating of the project</returns>
        private static Session CreateSession(ProjectState activeProject)
        {
            // One entry per project view whose first content is a hex display; each entry holds
            // that view's memory range and the results of its search windows.
            var sessionHexSearches = new List<SessionHexSearch>();

            // Every view registered for the project's Guid in DocumentService is visited.
            IEnumerable<IViewContent> hexSearches = DocumentService.GetProjectViews(activeProject.Guid);
            foreach (var doc in hexSearches)
            {
                // The hard cast expects each project view to be a DockContainerWorkItem; a view of
                // another type throws InvalidCastException out of CreateSession, since nothing
                // here catches it.
                var view = (DockContainerWorkItem)doc;
                // Only the first content of the container is looked at; when it is not a hex
                // display, the view contributes no hex search.
                var searchData =
                    view.ViewContents.FirstOrDefault() as HexDataDisplayerWorkItem;
                if (searchData != null)
                {
                    // Analyze the memory range type
                    var memoryType = MemoryType.MemoryRange;
                    // The as-cast gives null when the hex data is not a MemoryNode, and that null
                    // is what gets passed to the tree service.
                    var node = _projectTreeService.GetImageNodeFromMemoryNode(searchData.HexDataViewController.Data as MemoryNode);
                    // The range is recorded as a whole image only when the owning image node's Id
                    // equals this view's Guid; in every other case it stays MemoryRange.
                    if (node != null && node.Id == doc.Guid)
                    {
                        memoryType = MemoryType.Image;
                    }

                    // The hex data must be a MemoryRange or the cast throws. SearchResults starts
                    // empty and is filled by the three calls below.
                    var sessionHexSearch = new SessionHexSearch
                    {
                        Memory = 
                            SessionManager.MemoryRange2MemorySession(
                                activeProject.DataStore,
                                (MemoryRange)searchData.HexDataViewController.Data,
                                memoryType),
                        SearchResults = new List<KeyValuePair<SearchResultTypeEnum, List<SessionSearchResult>>>()
                    };

                    // Search windows are appended in a fixed order (Data, then Regex, then
                    // String), and each group is tagged with its result type so the kinds stay
                    // distinguishable in the session.
                    AddSearchesOfACertainType
                        <DataSearchViewContent, DataSearchViewContent, DataSearchController>
                        (searchData, sessionHexSearch, SearchResultTypeEnum.Data);
                    AddSearchesOfACertainType
                        <RegexSearchViewContent, RegexSearchViewContent, RegexSearchController>
                        (searchData, sessionHexSearch, SearchResultTypeEnum.Regex);
                    AddSearchesOfACertainType
                        <StringSearchViewContent, StringSearchViewContent, StringSearchViewController>
                        (searchData, sessionHexSearch, SearchResultTypeEnum.String);

                    // The entry is kept even when none of its windows had results, so the hex
                    // view's memory range is saved on its own.
                    sessionHexSearches.Add(sessionHexSearch);
                }
            }

            // The Select is lazy: Reports is read when the session's consumer enumerates this
            // sequence, not at this line.
            var sessionReportInfos = activeProject.Reports.Select(r => new SessionReportInfo
                                                                           {
                                                                               Extension = r.Extension,
                                                                               Name = r.Name,
                                                                               Path = r.Path
                                                                           });

            // Read through ConfigurationHelper and stored in SessionCurrentSettings below,
            // together with the project's recovery and garbage flags and the application version.
            var checkAllByDefault = ConfigurationHelper.ViewsConfiguration.CheckAllEntities;

            var recoverDeletedData = activeProject.RecoverSQLiteDeletedDataFromUnallocated;

            var containsGarbage = activeProject.ContainsGarbage;

            // GetExcludedKeys is an iterator, so none of its exclusion checks run here; they run
            // against the exclusion state at the moment the returned sequence is enumerated.
            var newSessionExcludedInfos = GetExcludedKeys(activeProject);

            var sessionSortingsInfo = GetSortings(activeProject);

            // Entity bookmarks, favorites and view descriptions, unlike the iterator parts, are
            // built into lists right away.
            var sessionEntityBookmarks = GetEntityBookrmarks(activeProject);

            var sessionFavoritesInfos = GetFavoritesKeys(activeProject);

            var sessionViewContents = GetViewContents(activeProject);

            // Identifies the project either by its file size or by a key built from its file
            // systems; see GetProjectHash.
            var sessionProjectHash = GetProjectHash(activeProject);

            // Watch lists, case fields, location addresses and translations also come from
            // iterators and are read lazily.
            var sessionWatchLists = GetWatchLists(activeProject);

            var sessionCaseInformationFields = GetCaseInformationFields(activeProject);

            // Both zone fields fall back to empty strings when the store has no TimeZoneInfo.
            // Otherwise the offset is the TimeSpan's default text, e.g. a +2 hour base offset
            // gives 02:00:00 and a -5 hour one gives -05:00:00. The daylight-saving flag is copied
            // in every case.
            var sessionUtcZone = new SessionUtcZone{UtcTimeSpan = activeProject.DataStore.TimeZoneInfo == null ? string.Empty : activeProject.DataStore.TimeZoneInfo.BaseUtcOffset.ToString(),
                                                    ZoneId = activeProject.DataStore.TimeZoneInfo == null ? string.Empty : activeProject.DataStore.TimeZoneInfo.Id,
                                                    EnableDaylights = activeProject.DataStore.EnableDaylightSavings};

            var sessionPositionAddress = GetLocationAddresses(activeProject);

            var sessionTranslation = GetTranslations(activeProject);

            // Version of the running application taken from ApplicationService; it becomes
            // ProductVersion in the current settings.
            var productVersion = ServiceManager.Get<ApplicationService>().Version;

            var sessionCurrentConfiguration = new SessionCurrentSettings{
                CheckAllByDefault = checkAllByDefault,
                RecoverDeletedData = recoverDeletedData,
                ContainsGarbage = containsGarbage,
                ProductVersion = productVersion
            };

            // Arguments are positional and must follow the Session constructor's order. Hex
            // bookmarks are converted straight from the project by SessionManager, and the fourth
            // argument is passed as null.
            return new Session(SessionManager.HexBookmarks2SessionBookmarks(activeProject),
                sessionHexSearches,
                sessionReportInfos,
                null,
                newSessionExcludedInfos,
                sessionSortingsInfo,
                sessionEntityBookmarks,
                sessionFavoritesInfos,
                sessionViewContents,
                sessionProjectHash,
                sessionWatchLists,
                sessionUtcZone,
                sessionCaseInformationFields,
                sessionPositionAddress,
                sessionTranslation,
                sessionCurrentConfiguration);
        }

        /// <summary>
        /// Collect all translations from model fields
        /// </summary>
        /// <param name="activeProject"></param>
        /// <returns></returns>
        private static IEnumerable<NewSessionTranslationInfo> GetTranslations(ProjectState activeProject)
        {
            // Iterator: walks every model collection by index and yields one entry per model that
            // has at least one translation; models without translations produce nothing.
            foreach (var modelCollection in activeProject.DataStore.Models)
            {
                for (var i = 0; i < modelCollection.Count; i++)
                {
                    // Each item is cast to Data.Models.Model; an item of any other type throws
                    // while the sequence is being enumerated.
                    var model = (Data.Models.Model)modelCollection[i];
                    // The translations are copied into a list so the emptiness check and the
                    // stored array both come from the same single read.
                    var translations = new List<KeyValuePair<string, global::Services.Translation.TranslationData>>(Model.GetTranslations(model));
                    if (translations.Count != 0)
                    {
                        yield return new NewSessionTranslationInfo
                        {
                            ModelKey = model.GetEntityKey(),
                            Translations = translations.ToArray()
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Collect all custom fields
        /// </summary>
        /// <param name="activeProject"></param>
        /// <returns></returns>
        private static IEnumerable<SessionCaseInformationField> GetCaseInformationFields(ProjectState activeProject)
        {
            // A null project yields an empty sequence; because this is an iterator, the check runs
            // only when the sequence is enumerated.
            if (activeProject != null)
            {
                foreach (var caseInformationField in activeProject.CaseInformationFields)
                {
                    // One entry per case information field, copying each of its definition
                    // properties one for one.
                    yield return new SessionCaseInformationField
                    {
                        DefaultValue = caseInformationField.DefaultValue,
                        FieldType = caseInformationField.FieldType,
                        IsList = caseInformationField.IsList,
                        IsSystem = caseInformationField.IsSystem,
                        Name = caseInformationField.Name,
                        Options = caseInformationField.Options,
                        Required = caseInformationField.Required,
                    };
                }
            }
        }

        /// <summary>
        /// Only the ids of the project's active watch lists are stored, one entry per list; a null
        /// project yields nothing.
        /// </summary>
        private static IEnumerable<SessionWatchList> GetWatchLists(ProjectState activeProject)
        {
            if (activeProject != null)
            {
                foreach (var watchList in activeProject.ActiveWatchLists)
                {
                    yield return new SessionWatchList() { Id = watchList.WatchListId };
                }
            }
        }

        /// <summary>
        /// Yields one entry per valid location that already has an address, pairing the address
        /// text with its longitude, latitude and the collection's model type.
        /// </summary>
        private static IEnumerable<SessionPositionAddress> GetLocationAddresses(ProjectState activeProject)
        {
            if (activeProject != null)
            {
                var locationModels = activeProject.DataStore.Models.GetLocationModels();
                if (locationModels != null)
                {
                    foreach (var modelCollection in locationModels)
                    {
                        // The foreach casts each item to ILocation, so an item that does not
                        // implement it throws during enumeration.
                        foreach (Data.Models.LocationModels.ILocation location in modelCollection)
                        {
                            // Invalid locations are skipped, as are addresses that are null, empty
                            // or whitespace only; e.g. an address of three spaces is not saved.
                            if (!location.IsLocationValid || string.IsNullOrWhiteSpace(location.PositionAddress.Value)) continue;
                            yield return new SessionPositionAddress
                            {
                                ModelType = modelCollection.ModelType,
                                Longtitude = location.PositionLongitude.Value,
                                Latitude = location.PositionLatitude.Value,
                                PositionAddress = location.PositionAddress.Value
                            };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a backslash-separated path from node titles, walking upward and prepending each
        /// title, and stops at the first node with a known category or at the root. Example: c
        /// under b under a, where a's parent has a category, gives c\, then b\c\, then a\b\c\, and
        /// the categorized parent ends the loop. The categorized node and the root are never
        /// included. A start node that already has a category yields an empty string.
        /// </summary>
        private static string GetNodePath(ITreeNode node)
        {
            var sb = new StringBuilder();
            for (var n = node; n.Parent != null && n.NodeCategory == TreeNodeCategories.Unknown; n = n.Parent )
            {
                sb.Insert(0, string.Format("{0}\\", n.DataContentTitle));
            }
            return sb.ToString();
        }

        private static TreeNodeCategories GetNodeCategory(ITreeNode node)
        {
            var current = node;
            while (current.Parent != null && current.NodeCategory == TreeNodeCategories.Unknown) current = current.Parent;
            return current.NodeCategory;
        }

        /// <summary>
        /// Returns a session description of every view that is open for the project.
        /// </summary>
        /// <param name="activeProject"></param>
        /// <returns></returns>
        private static IEnumerable<SessionViewContent> GetViewContents(ProjectState activeProject)
        {
            // Each entry records what kind of view was open: a fixed tree category, or a node's
            // title, type and path, or a model key, depending on the content type.
            var viewContentList = new List<SessionViewContent>();
            // The views are copied into a list first, so the loop works on a fixed snapshot of the
            // project's views.
            var docs = new List<IViewContent>(DocumentService.GetProjectViews(activeProject.Guid));
            foreach (var doc in docs)
            {
                // Each view is handled in its own try block, so a view that fails a cast or has an
                // empty container is logged and left out while the others are still recorded.
                try
                {
                    var container = ((AbstractWorkItem<DockContainerController>)doc.Controller.ViewContent).ViewContents;
                    // Indexing throws when the container is empty; the catch below then skips this
                    // view.
                    var singleContainer = container[0];
                    // Any hex display in the container, not only the first, sends the view down
                    // the memory and file path in the default branch.
                    var widgetViewContent = container.FirstOrDefault(v => v is HexDataDisplayerWorkItem) as HexDataDisplayerWorkItem;
                    var dockWorkItem = (DockContainerWorkItem)doc;
                    var title = dockWorkItem.Title;
                    // Dispatch uses the simple runtime type name, so a subclass with a different
                    // name does not match these cases and falls into the default branch.
                    var containerType = singleContainer.GetType().Name;
                    switch (containerType)
                    {
                        // These four content types map directly to fixed tree categories and carry
                        // no node details.
                        case "ExtractionDataViewContent":
                            viewContentList.Add(new SessionViewContent
                                {
                                    TreeNodeCategory = "ExtractionSummary"
                                });
                            break;
                        case "ProjectAnalyticsViewContent":
                            viewContentList.Add(new SessionViewContent
                                {
                                    TreeNodeCategory = "ProjectAnalitics"
                                });
                            break;
                        case "PropertiesDataDisplayViewContent":
                            viewContentList.Add(new SessionViewContent
                                {
                                    TreeNodeCategory = "DeviceInfo"
                                });
                            break;
                        case "MapDataDisplayViewContent":
                            viewContentList.Add(new SessionViewContent
                                {
                                    TreeNodeCategory = "DeviceLocations"
                                });
                            break;
                        default:
                            // A hex view is resolved as an image node first, then as a memory
                            // range node, then as a file system node reached through the range's
                            // owner.
                            if (widgetViewContent != null)
                            {
                                var expandedMemoryNode = widgetViewContent.HexDataViewController.Data as MemoryNode;
                                if (expandedMemoryNode != null)
                                {
                                    // An image node takes priority. The memory range node is
                                    // looked up only when no image node exists, and when neither
                                    // exists nothing is recorded.
                                    var imageNode = _projectTreeService.GetImageNodeFromMemoryNode(expandedMemoryNode);
                                    if (imageNode != null)
                                    {
                                        // The view title fills both NodeTitle and CategoryName,
                                        // and Path stops below the nearest categorized ancestor,
                                        // as GetNodePath shows.
                                        viewContentList.Add(new SessionViewContent
                                            {
                                                NodeTitle = title,
                                                CategoryName = title,
                                                NodeType = imageNode.GetType(),
                                                Path = GetNodePath(imageNode),
                                                TreeNodeCategory = "Images"
                                            });
                                    }
                                    else
                                    {
                                        var memoryRangeExpandedMemoryNode = _projectTreeService.GetMemoryRangeNodeFromMemoryNode(expandedMemoryNode);
                                        if (memoryRangeExpandedMemoryNode != null)
                                        {
                                            viewContentList.Add(new SessionViewContent
                                                {
                                                    NodeTitle = title,
                                                    CategoryName = title,
                                                    NodeType = memoryRangeExpandedMemoryNode.GetType(),
                                                    Path = GetNodePath(memoryRangeExpandedMemoryNode),
                                                    TreeNodeCategory = "MemoryRanges"
                                                });
                                        }
                                    }
                                }
                                else
                                {
                                    // Data that is a plain MemoryRange rather than a MemoryNode is
                                    // traced through its owner, which must be a file Node for
                                    // anything to be recorded.
                                    var simpleMemoryRange = widgetViewContent.HexDataViewController.Data as MemoryRange;
                                    if (simpleMemoryRange != null)
                                    {
                                        var fileNode = simpleMemoryRange.Owner as Node;
                                        if (fileNode != null)
                                        {
                                            // CategoryName takes the file system's name, and
                                            // TreeNodeCategory comes from the nearest ancestor of
                                            // the tree node that has a known category.
                                            var fileNodeTreeNode = _projectTreeService.GetFileSystemNodeFromNode(fileNode);
                                            
                                            viewContentList.Add(new SessionViewContent
                                                {
                                                    NodeTitle = title,
                                                    CategoryName = fileNode.FileSystem.Name,
                                                    Path = GetNodePath(fileNodeTreeNode),
                                                    NodeType = fileNodeTreeNode.GetType(),
                                                    TreeNodeCategory = FindNodeCategory(fileNodeTreeNode).ToString()
                                                });
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without a hex display, only conversation and table views are
                                // recorded; any other content type falls through with no entry.
                                if (containerType == "ConversationDataDisplayViewContent")
                                {
                                    var conversationController = singleContainer as ConversationDataDisplayViewContent;
                                    // The conversation's model is looked up by Id within its model
                                    // type's collection so its entity key can be stored; the first
                                    // match ends the search.
                                    var modelArray = activeProject.DataStore.Models[conversationController.ModelType];
                                    if (modelArray != null)
                                    {
                                        foreach (Model model in modelArray)
                                        {
                                            if (model.Id == conversationController.Model.Id)
                                            {
                                                var key = model.GetEntityKey();
                                                viewContentList.Add(new SessionViewContent
                                                    {
                                                        KeyInCollection = key,
                                                        ModelType = conversationController.ModelType,
                                                        CategoryName = "Conversation"
                                                    });
                                                break;
                                            }

                                        }
                                    }
                                }
                                else if (containerType == "WPFTableDataDisplayViewContent")
                                {
                                    // it can be the timeline or the social categories
                                    var viewContent = singleContainer as WPFComponents.DataDisplay.WPFTables.WPFTableDataDisplayViewContent;
                                    if (viewContent != null)
                                    {
                                        // Tables are classified by row type in this order:
                                        // timeline rows, model rows, entity bookmarks, analytics
                                        // rows, data file rows. Any other row type records
                                        // nothing.
                                        var typeName = viewContent.TableData.DataType.Name;
                                        if (typeName == "TimeLineModelVM")
                                        {
                                            viewContentList.Add(new SessionViewContent
                                            {
                                                TreeNodeCategory = "TimeLine"
                                            });
                                        }
                                        else if (typeof(ModelVM).IsAssignableFrom(viewContent.TableData.DataType)) // WPFComponents.ModelPresenter.ModelVM
                                        {
                                            // Only the first row is read to learn the model type.
                                            // An empty table or a null first row hits continue,
                                            // which moves on to the next document without an
                                            // entry.
                                            var enumerator = viewContent.TableData.Data.GetEnumerator();
                                            if(!enumerator.MoveNext()) continue;
                                            if (enumerator.Current == null) continue;
                                            var type = ((ModelVM)enumerator.Current).Data.GetType();
                                            // A table of hex bookmarks gets the fixed Bookmarks
                                            // category instead of a tree lookup.
                                            if (type == typeof(HexBookmark))
                                            {
                                                viewContentList.Add(new SessionViewContent
                                                {
                                                    TreeNodeCategory = "Bookmarks"
                                                });
                                                continue;
                                            }
                                            // Searches the AnalyzedData subtree for a model node
                                            // of this type whose title matches the view title,
                                            // ignoring case; no match leaves the view out.
                                            var resultNode = FindModelNode(_projectTreeService.GetNode(activeProject.Guid, TreeNodeCategories.AnalyzedData), type, title);
                                            
                                            if (resultNode == null) continue;
                                            // The node's localized name is stored as CategoryName
                                            // only when its parent is a categorized collection;
                                            // otherwise an empty string is stored.
                                            var categoryName = resultNode.Parent is ModelCategorizedCollectionNode ? resultNode.LocalizedName : string.Empty;
                                            viewContentList.Add(new SessionViewContent
                                            {
                                                NodeTitle = title,
                                                CategoryName = categoryName,
                                                ModelType = type,
                                                NodeType = resultNode.GetType(),
                                                TreeNodeCategory = "AnalyzedData"
                                            });
                                        }
                                        else if (typeName == "EntityBookmark")
                                        {
                                            viewContentList.Add(new SessionViewContent
                                                {
                                                    TreeNodeCategory = "EntityBookmarks"
                                                });
                                        }
                                        else if (typeof(AnalyticsActivityModelVMBase).IsAssignableFrom(viewContent.TableData.DataType))
                                        {
                                            // The concrete row type picks the analytics node type.
                                            // The email and other cases also read a qualifier from
                                            // the first row, and for those two an empty table
                                            // skips the view.
                                            var dataTypeName = viewContent.TableData.DataType.Name;
                                            string emailAccount = string.Empty;
                                            Type dataNodeType = null;
                                            switch (dataTypeName)
                                            {
                                                case "AnalyticsActivityModelVM":
                                                    dataNodeType = typeof(ActivityAnalyticsNode);
                                                    break;
                                                case "AnalyticsActivityEmailModelVM":
                                                    dataNodeType = typeof(ActivityAnalyticsEmailNode);
                                                    var emailAnalitycsEnumerator = viewContent.TableData.Data.GetEnumerator();
                                                    if (!emailAnalitycsEnumerator.MoveNext()) continue;
                                                    if (emailAnalitycsEnumerator.Current == null) continue;
                                                    // For email analytics, the first row's Account is
                                                    // what ends up in CategoryName.
                                                    emailAccount = ((AnalyticsActivityEmailModelVM)emailAnalitycsEnumerator.Current).Account;
                                                    break;
                                                case "AnalyticsActivityPhoneModelVM":
                                                    dataNodeType = typeof(ActivityAnalyticsPhonesNode);
                                                    break;
                                                case "AnalyticsActivityOtherModelVM":
                                                    dataNodeType = typeof(ActivityAnalyticsOtherNode);
                                                    var analyticsOtherEnumerator = viewContent.TableData.Data.GetEnumerator();
                                                    if (!analyticsOtherEnumerator.MoveNext()) continue;
                                                    if (analyticsOtherEnumerator.Current == null) continue;
                                                    // For other analytics, the first row's activity
                                                    // type, turned into text, goes into the same
                                                    // CategoryName slot.
                                                    emailAccount = ((AnalyticsActivityOtherModelVM)analyticsOtherEnumerator.Current).ToAnalyticsActivityOther().Type.ToString();
                                                    break;
                                            }

                                            // Activity and phone analytics leave CategoryName
                                            // empty; a row type name matching none of the cases
                                            // leaves NodeType null.
                                            viewContentList.Add(new SessionViewContent
                                                {
                                                    TreeNodeCategory = "ProjectAnalitics",
                                                    CategoryName = emailAccount,
                                                    NodeType = dataNodeType
                                                });
                                        }
                                        else if(typeof(DataFileItem).IsAssignableFrom(viewContent.TableData.DataType))
                                        {
                                            // Data file tables are told apart by exact row type:
                                            // infected files first, then manual evidence, then any
                                            // other file item.
                                            if (viewContent.TableData.DataType == typeof(InfectedDataFileItem))
                                            {
                                                viewContentList.Add(new SessionViewContent
                                                {
                                                    TreeNodeCategory = "Maleware"
                                                });
                                            }
                                            else if (viewContent.TableData.DataType == typeof(ManualEvidenceDataFileItem))
                                            {
                                                // The first row's manual evidence supplies the file
                                                // type and model type; an empty table or a null
                                                // first row skips the view.
                                                var enumerator = viewContent.TableData.Data.GetEnumerator();
                                                if (!enumerator.MoveNext()) continue;
                                                if (enumerator.Current == null) continue;
                                                var manualEvidence = ((ManualEvidenceDataFileItem)enumerator.Current).ManualEvidence;
                                                var fileType = manualEvidence.FileType;
                                                var modelType = manualEvidence.ModelType;
                                                // Camera evidence maps to CameraEvidence, and every
                                                // other evidence type maps to PhoneEvidence.
                                                var treeNodeCategory = manualEvidence.EvidenceType == ManualEvidenceType.Camera ? "CameraEvidence" : "PhoneEvidence";
                                                viewContentList.Add(new SessionViewContent
                                                {
                                                    TreeNodeCategory = treeNodeCategory,
                                                    CategoryName = fileType,
                                                    ModelType = modelType,
                                                    NodeType = typeof(ManualEvidenceNode)
                                                });
                                            }
                                            else
                                            {
                                                // Ordinary file tables use the first row's node. A
                                                // non-carved node records its first tag as the
                                                // category, which is null when the node has no tags.
                                                var enumerator = viewContent.TableData.Data.GetEnumerator();
                                                if (!enumerator.MoveNext()) continue;
                                                if (enumerator.Current == null) continue;
                                                var fileNode = (DataFileItem)enumerator.Current;
                                                if (!fileNode.Node.IsCarved)
                                                {
                                                    viewContentList.Add(new SessionViewContent
                                                    {
                                                        TreeNodeCategory = "DataFiles",
                                                        CategoryName = fileNode.Node.Tags.FirstOrDefault()
                                                    });
                                                }
                                                else
                                                {
                                                    // Carved files are recorded only when their first
                                                    // tag is Image; carved files with any other first
                                                    // tag, or no tag, produce no entry.
                                                    if (fileNode.Node.Tags.FirstOrDefault() == "Image")
                                                        viewContentList.Add(new SessionViewContent
                                                        {
                                                            TreeNodeCategory = "Carving",
                                                            CategoryName = fileNode.Node.Tags.FirstOrDefault(),
                                                            NodeType = typeof(ImageCarvingNode)
                                                        });
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The view's title, or an empty string when it is null, names the failed view
                    // in the log; the exception itself is logged by the next call.
                    ServiceLog.Error("An error occured while saving view titled '{0}' in session.", doc.Title ?? string.Empty);
                    ServiceLog.Error(ex);
                }
            }
            // The list is complete on return, so the views are described as they were at save
            // time.
            return viewContentList;
        }

        private static ITreeNode GetNodeFromContent(IViewContent content)
        {
            var view = ((AbstractWorkItem<DockContainerController>)content.Controller.ViewContent).ViewContents;
            var firstView = view[0];
            return null;
        }

        private static void GetTableType(ProjectState activeProject, object item, out Type tableType, out ITreeNode resultNode)
        {
            resultNode = null;
            var gridDataType = item.GetType();
            if (gridDataType == typeof(TimeLineModelVM))
            {
                tableType = typeof(Data.Models.TimeLineModel);
                resultNode = _projectTreeService.GetNode(activeProject.Guid, TreeNodeCategories.TimeLine);
                return;
            }
            if (gridDataType == typeof(EntityBookmark))
            {
                tableType = typeof(EntityBookmark);
                resultNode = _projectTreeService.GetNode(activeProject.Guid, TreeNodeCategories.EntityBookmarks);
                return;
            }
            if (typeof(ModelVM).IsAssignableFrom(gridDataType))
            {
                tableType = ((ModelVM)item).Data.GetType();
                return;
            }
            if (typeof(DataFileItem).IsAssignableFrom(gridDataType))
            {
                tableType = typeof(Node);
                return;
            }
            if (typeof(AnalyticsActivityModelVMBase).IsAssignableFrom(gridDataType))
            {
                tableType = gridDataType;
                var currentAnalitcysNode = _projectTreeService.GetNode(activeProject.Guid, TreeNodeCategories.ProjectAnalitics);
                resultNode = currentAnalitcysNode;
                return;
            }
            tableType = gridDataType; 
        }

        private static ITreeNode FindNodeByModelType(IList<ITreeNode> nodes, string title)
        {
            for (var i = 0; i < nodes.Count; i++)
            {
                if (string.Compare(nodes[i].DataContentTitle, title) == 0)
                {
                    return nodes[i];
                }
                var resultNode = FindNodeByModelType(nodes[i].Nodes, title);
                if (resultNode != null)
                {
                    return resultNode;
                }
            }

            return null;
        }

        private static ITreeNode FindNodeByTag(IEnumerable<DataFileNode> nodes, string categoryTag)
        {
            foreach (var node in nodes)
            {
                if (string.Compare(node.MediaType, categoryTag) != 0) continue;
                return node;
            }
            return null;
        }

        /// <summary>
        /// Depth-first search under rootNode for a node of the given model type whose title equals
        /// text, ignoring case. A ModelNode is tested but never descended into. Categorized
        /// collection nodes are tested and then searched. Every other node is only searched. The
        /// first match in child order wins, and null means no match anywhere below.
        /// </summary>
        private static ITreeNode FindModelNode(ITreeNode rootNode, Type modelType, string text)
        {
            for (var i = 0; i < rootNode.Nodes.Count; i++)
            {
                var modelNode = rootNode.Nodes[i] as ModelNode;
                if (modelNode != null)
                {
                    if (modelNode.ModelType == modelType &&                    
                    string.Compare(rootNode.Nodes[i].DataContentTitle, text, true) == 0)
                    {
                        return rootNode.Nodes[i];
                    }
                }
                else
                {
                    var modelCategorizedCollection = rootNode.Nodes[i] as ModelCategorizedCollectionNode;
                    if (modelCategorizedCollection != null)
                    {
                        if (modelCategorizedCollection.ModelType == modelType && 
                            string.Compare(modelCategorizedCollection.DataContentTitle, text, true) == 0)
                        {
                            return modelCategorizedCollection;
                        }
                    }
                    var resultNode = FindModelNode(rootNode.Nodes[i], modelType, text);
                    if (resultNode != null)
                    {
                        return resultNode;
                    }
                }
            }

            return null;
        }

        private static ITreeNode FindNodeByText(IList<ITreeNode> nodes, string text)
        {
            for (var i = 0; i < nodes.Count; i++)
            {
                if (string.Compare(nodes[i].DataContentTitle, text, true) == 0)
                {
                    return nodes[i];
                }
            }

            return null;
        }

        private static ITreeNode FindNodeInHierarchy(IEnumerable<ITreeNode> nodes, string strSearchValue)
        {
            ITreeNode result = null;

            foreach (var treeNode in nodes)
            {
                result = (string.Compare(treeNode.DataContentTitle, strSearchValue) == 0) ? treeNode : FindNodeInHierarchy(treeNode.Nodes, strSearchValue);
                if (result != null)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the node's own category or, recursively, the first known category among its
        /// ancestors; Unknown when the root is reached without one. Example: a file and its folder,
        /// both Unknown, under a categorized file system node yield that node's category.
        /// </summary>
        private static TreeNodeCategories FindNodeCategory(ITreeNode node)
        {
            if (node.NodeCategory != TreeNodeCategories.Unknown)
            {
                return node.NodeCategory;
            }

            return node.Parent == null ? TreeNodeCategories.Unknown : FindNodeCategory(node.Parent);
        }

        /// <summary>
        /// Copies every entity bookmark of the project into its session form, building the whole
        /// list before returning.
        /// </summary>
        private static IEnumerable<SessionEntityBookmark> GetEntityBookrmarks(ProjectState activeProject)
        {
            var entityBookmarks = new List<SessionEntityBookmark>();
            foreach (var entityBookmark in activeProject.EntityBookmarks)
            {
                // CreationDate is read through Value, so each bookmark needs a creation date or
                // InvalidOperationException is thrown. A bookmark with no parent entity stores
                // Guid.Empty as its parent.
                var sessionFavoritesInfo = new SessionEntityBookmark
                    {
                        Id = entityBookmark.BookmarkId,
                        Name = entityBookmark.Name,
                        EntityGuid = entityBookmark.Id,
                        EntityTypeName = entityBookmark.EntityTypeName,
                        CreationDate = entityBookmark.CreationDate.Value,
                        Description = entityBookmark.Description,
                        EntityParentGuid = entityBookmark.EntityParent == null ? Guid.Empty : entityBookmark.EntityParent.Id
                    };

                // LastModifiedDate is copied only when present; otherwise the session field keeps
                // its default.
                if (entityBookmark.LastModifiedDate != null)
                    sessionFavoritesInfo.LastModifiedDate = entityBookmark.LastModifiedDate.Value;
                
                entityBookmarks.Add(sessionFavoritesInfo);
            }

            return entityBookmarks;
        }

        /// <summary>
        /// Iterator yielding the keys of entities whose excluded state equals the CheckAllEntities
        /// setting. Example: with A excluded and B not, a true flag yields only A and a false flag
        /// yields only B. Sources are walked in a fixed order: device info, models and chat
        /// messages, tagged files, carved files, infected files, entity bookmarks, the four
        /// analytics kinds, then manual evidence.
        /// </summary>
        private static IEnumerable<NewSessionExcludedInfo> GetExcludedKeys(ProjectState activeProject)
        {
            // Exclusion state comes from the report service's exclusion manager; some entities are
            // queried by Id and others by the object itself.
            var reportManager = ServiceManager.Get<Logic.Services.Reports.ReportService>().ExclusionManager;
            var viewsConfiguration = ConfigurationService.GetSection<ViewsConfiguration>();

            var checkAllEntities = viewsConfiguration.CheckAllEntities;

            //DeviceInfo MetaData
            foreach (var metaDataField in activeProject.DataStore.DeviceInfo)
            {
                if (reportManager.IsExcluded(metaDataField.Id) == checkAllEntities)
                {
                    yield return new NewSessionExcludedInfo(metaDataField.GetEntityKey());
                }
            }

            foreach (var modelCollection in activeProject.DataStore.Models)
            {
                // For chat collections, each chat's messages are also checked one by one.
                var isChat = modelCollection.ModelType == typeof(Data.Models.Chat);
                foreach (Data.Models.Model model in modelCollection)
                {
                    // Reset for each model; it is set when the model itself is listed, so that its
                    // messages can point back to it.
                    EntityKey parentEntityKey = null;
                    if (reportManager.IsExcluded(model) == checkAllEntities)
                    {
                        parentEntityKey = model.GetEntityKey();
                        yield return new NewSessionExcludedInfo(parentEntityKey);
                    }

                    if (isChat)
                    {
                        var chat = model as Data.Models.Chat;
                        if(chat!=null)
                        {
                            // Deleted messages are counted once per chat, before the message loop,
                            // and the count is stored on every listed message key.
                            var deletedMessagesCount = chat.Messages.Count(m => m.Deleted == DeletedState.Deleted);
                            foreach (var innerModel in chat.Messages)
                            {
                                if (reportManager.IsExcluded(innerModel) == checkAllEntities)
                                {
                                    var entityKey = innerModel.GetEntityKey();
                                    // A message key is tied to the Messages field and carries the
                                    // chat's deleted count; e.g. a chat with 3 deleted messages
                                    // gives CountIntacted 3 on each listed message.
                                    entityKey.FieldName = "Messages";
                                    entityKey.CountIntacted = deletedMessagesCount;
                                    // When the chat itself was not listed, its key is created at
                                    // the first listed message and reused for the rest.
                                    if (parentEntityKey == null) parentEntityKey = model.GetEntityKey();
                                    yield return new NewSessionExcludedInfo(entityKey) { ParentEntityKey = parentEntityKey };
                                }
                            }
                        }
                    }
                }
            }

            // Tagged files are checked per tag, so a node filed under two tags is checked, and
            // possibly yielded, once for each.
            foreach (var tag in activeProject.DataStore.TaggedFiles)
            {
                foreach (var node in tag)
                {
                    if (reportManager.IsExcluded(node) == checkAllEntities)
                    {
                        yield return new NewSessionExcludedInfo(node.GetEntityKey());
                    }
                }
            }

            // Only the direct children of each carved file system are checked, not deeper
            // descendants.
            foreach (var fileSystem in activeProject.DataStore.CarvedFileSystems)
            {
                foreach (var node in fileSystem.Children)
                {
                    if (reportManager.IsExcluded(node) == checkAllEntities)
                    {
                        yield return new NewSessionExcludedInfo(node.GetEntityKey());
                    }
                }
            }

            foreach (var infectedNode in activeProject.DataStore.InfectedFiles)
            {
                if (reportManager.IsExcluded(infectedNode) == checkAllEntities)
                {
                    yield return new NewSessionExcludedInfo(infectedNode.GetEntityKey());
                }
            }

            foreach (var entityBookmark in activeProject.EntityBookmarks)
            {
                if (reportManager.IsExcluded(entityBookmark.Id) == checkAllEntities)
                {
                    yield return new NewSessionExcludedInfo(entityBookmark.GetEntityKey());
                }
            }

            foreach (var analyticsActivity in activeProject.DataStore.AnalyticsActivities)
            {
                if (reportManager.IsExcluded(analyticsActivity.ID) == checkAllEntities)
                {
                    yield return new NewSessionExcludedInfo(analyticsActivity.GetEntityKey());
                }
            }

            foreach (var analyticsActivityPhone in activeProject.DataStore.AnalyticsPhones)
            {
                if (reportManager.IsExcluded(analyticsActivityPhone.ID) == checkAllEntities)
                {
                    yield return new NewSessionExcludedInfo(analyticsActivityPhone.GetEntityKey());
                }
            }

            // Email and other analytics are grouped in dictionaries; their values are flattened
            // into one sequence before checking.
            foreach (var analyticsActivityEmail in activeProject.DataStore.AnalyticsEmails.SelectMany(d => d.Value))
            {
                if (reportManager.IsExcluded(analyticsActivityEmail.ID) == checkAllEntities)
                {
                    yield return new NewSessionExcludedInfo(analyticsActivityEmail.GetEntityKey());
                }
            }

            foreach (var analyticsActivityOther in activeProject.DataStore.AnalyticsOther.SelectMany(d => d.Value))
            {
                if (reportManager.IsExcluded(analyticsActivityOther.ID) == checkAllEntities)
                {
                    yield return new NewSessionExcludedInfo(analyticsActivityOther.GetEntityKey());
                }
            }

            // As with carved files, only the direct children of each manual evidence file system
            // are checked.
            foreach (var fileSystem in activeProject.DataStore.ManualEvidenceFileSystems)
            {
                foreach (var node in fileSystem.Children)
                {
                    if (reportManager.IsExcluded(node) == checkAllEntities)
                    {
                        yield return new NewSessionExcludedInfo(node.GetEntityKey());
                    }
                }
            }
        }

        /// <summary>
        /// Builds one entry per bookmarked model, per bookmarked item inside a model's multi-model
        /// field, and per bookmarked file node, each carrying its bookmark id. A null or empty
        /// bookmark list returns an empty list at once.
        /// </summary>
        private static IEnumerable<NewSessionExcludedInfo> GetFavoritesKeys(ProjectState activeProject)
        {
            var newInfos = new List<NewSessionExcludedInfo>();
            if (activeProject.EntityBookmarks == null)
            {
                return newInfos;
            }

            if (!activeProject.EntityBookmarks.Any())
            {
                return newInfos;
            }

            // Bookmarks on models are handled first; bookmarks on file nodes are handled after the
            // model loop.
            var modelsBookmarks = new List<EntityBookmark>(activeProject.EntityBookmarks.Where(e => e.Entity is Model));
            // The model collections to visit are named by type: the model's own type for top-level
            // bookmarks, and the parent's type for bookmarks on inner items.
            var modelTypes = new List<string>(modelsBookmarks.Where(b => b.EntityParent == null).Select(b => b.Entity.GetType().Name).Distinct());
            var modelInnerTypes =
                new List<string>(modelsBookmarks.Where(b => b.EntityParent != null).Select(b => b.EntityParent.GetType().Name));
            if (modelInnerTypes.Count > 0)
            {
                // Parent type names not already in the top-level list are appended, so a model
                // type is reached whether its records or their inner items are bookmarked.
                modelTypes.AddRange(modelInnerTypes.Where(t => !modelTypes.Contains(t)));
            }
            foreach (var modelTypeName in modelTypes)
            {
                // Collections are matched by the simple name of their model type; a name with no
                // matching collection is skipped.
                var modelCollection = activeProject.DataStore.Models.FirstOrDefault(c => c.ModelType.Name == modelTypeName);
                if (modelCollection == null) continue;
                foreach (Data.Models.Model model in modelCollection)
                {
                    var modelId = model.Id;
                    // A model is listed when some bookmark's entity has the same Id; only the
                    // first such bookmark's id is stored.
                    var modelBookmark = modelsBookmarks.FirstOrDefault(b => b.Entity.Id == modelId);
                    if (modelBookmark != null)
                    {
                        newInfos.Add(new NewSessionExcludedInfo(model.GetEntityKey())
                            {
                                EntityBookmarkId = modelBookmark.BookmarkId
                            });
                    }

                    // These are the bookmarks whose parent is this model; when there are none, the
                    // model's fields are not inspected at all.
                    var bookmarksForSubFields = new List<EntityBookmark>(
                        modelsBookmarks.Where(b => b.EntityParent != null && b.EntityParent.Id == modelId));

                    if (bookmarksForSubFields.Count > 0)
                    {
                        foreach (var pair in model.GetFields())
                        {
                            // Only fields that have content and hold multiple models are searched
                            // for bookmarked items.
                            if (pair.Value.HasContent)
                            {
                                var multiModelField = pair.Value as Data.Fields.IMultiModelField;
                                if (multiModelField != null)
                                {
                                    // Bookmarks are grouped by the entity's runtime type and
                                    // matched only against fields whose item type is exactly that
                                    // type.
                                    var modelGroups =
                                        bookmarksForSubFields.GroupBy(i => i.Entity.GetType());

                                    foreach (var group in modelGroups)
                                    {
                                        //Checking only fields that contain an item of the same type of our record
                                        if (multiModelField.Type == group.Key)
                                        {
                                            // Deleted items in the field are counted once and
                                            // stored on each listed key, the same way chat
                                            // messages are handled in GetExcludedKeys.
                                            var deletedCount =
                                                multiModelField.Items.Count(i => i.Deleted == DeletedState.Deleted);
                                            foreach (var innerModel in multiModelField.Items)
                                            {
                                                var currentBookmark = group.FirstOrDefault(b => b.Entity.Id == innerModel.Id);
                                                if (currentBookmark != null)
                                                {
                                                    var entityKey = innerModel.GetEntityKey();
                                                    // The key carries the field name from the model's
                                                    // field map, so the item is tied to the field it was
                                                    // found in.
                                                    entityKey.FieldName = pair.Key;
                                                    entityKey.CountIntacted = deletedCount;
                                                    newInfos.Add(new NewSessionExcludedInfo(entityKey)
                                                        {
                                                            ParentEntityKey = model.GetEntityKey(),
                                                            EntityBookmarkId =
                                                                currentBookmark.BookmarkId
                                                        });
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

            // File node bookmarks are grouped by the node's first tag, or by an empty string when
            // the node has no tags.
            var fileNodeBookmarks = new List<EntityBookmark>(activeProject.EntityBookmarks.Where(e => e.Entity is Node));
            if (fileNodeBookmarks.Count > 0)
            {
                var fileNodeTypes =
                    fileNodeBookmarks.GroupBy(b => ((Node)b.Entity).Tags.Any() ? ((Node)b.Entity).Tags.First() : "");

                foreach (var groupType in fileNodeTypes)
                {
                    var categoryTag = groupType.Key;
                    foreach (var bookmark in groupType)
                    {
                        var nodeId = bookmark.Entity.Id;
                        var isImageFileParent = false;
                        // Every manual evidence file system is scanned through all its nodes for
                        // one with the bookmarked Id; each hit adds an entry.
                        foreach (var fileSystem in activeProject.DataStore.ManualEvidenceFileSystems)
                        {
                            var node = fileSystem.GetAllNodes().ToArray().FirstOrDefault(n => n.Id == nodeId);
                            if (node != null)
                            {
                                isImageFileParent = true;
                                newInfos.Add(new NewSessionExcludedInfo(node.GetEntityKey())
                                    {
                                        EntityBookmarkId = bookmark.BookmarkId
                                    });
                            }
                        }

                        // The tagged-file lookup runs only when no manual evidence node matched
                        // and the node has a tag; an untagged bookmark with no evidence match adds
                        // nothing.
                        if (isImageFileParent == false && categoryTag.Length > 0)
                        {
                            // The file is looked up only under the group's tag, which is the
                            // bookmarked node's first tag.
                            var tag = activeProject.DataStore.TaggedFiles[categoryTag];
                            var fileNode = tag.FirstOrDefault(n => n.Id == bookmark.Entity.Id);
                            if (fileNode != null)
                            {
                                newInfos.Add(new NewSessionExcludedInfo(fileNode.GetEntityKey())
                                    {
                                        EntityBookmarkId = bookmark.BookmarkId
                                    });
                            }
                        }
                    }
                }
            }

            return newInfos;
        }

        /// <summary>
        /// Sort descriptions are kept by SortManager per project Guid; this passes along the active
        /// project's Guid.
        /// </summary>
        private static IEnumerable<SessionSortingsInfo> GetSortings(ProjectState activeProject)
        {
            return Logic.Services.Reports.SortManager.GetSessionSortDescripions(activeProject.Guid);
        }

        /// <summary>
        /// Prepares the session hex searches.
        /// </summary>
        /// <returns></returns>
        public static Dictionary<ProjectState, Session> PrepareProjectSearches()
        {
            // Builds a session for every open project that already has a file path, keyed by its
            // project state. Unsaved projects are left out, and nothing is written to disk here.
            return ProjectService.Projects.Where(projectState => !string.IsNullOrEmpty(projectState.FilePath)).
                ToDictionary(projectState => projectState, CreateSession);
        }

        /// <summary>
        /// Gathers results from each search window in the hex view whose type is exactly T;
        /// subclasses of T are not matched. Each window with results adds its own pair, so one hex
        /// search can hold several pairs of the same result type.
        /// </summary>
        private static void AddSearchesOfACertainType<T, TContent, TController>(HexDataDisplayerWorkItem hexView, SessionHexSearch sessionHexSearch,
            SearchResultTypeEnum typeEnum)
            where T : WPFComponents.DataDisplay.Hex.ResultsOutput.HexResultsOutputViewContent<TContent, TController>
            where TContent : WPFComponents.DataDisplay.Hex.ResultsOutput.HexResultsOutputViewContent<TContent, TController>
            where TController : WPFComponents.DataDisplay.Hex.ResultsOutput.HexResultsOutputController<TController, TContent>
        {
            // GetType is compared for equality rather than using is, which is why subclasses are
            // excluded; the Cast cannot fail after that filter.
            var dataSearches = hexView.ViewContents.Where(v=> v.GetType() == typeof(T)).Cast<T>();

            foreach (var dataSearch in dataSearches)
            {
                List<SessionSearchResult> results;
                if (TryGetSearchResults(dataSearch, out results))
                {
                    sessionHexSearch.SearchResults.Add(
                        new KeyValuePair<SearchResultTypeEnum, List<SessionSearchResult>>(
                            typeEnum, results));
                }
            }

        }

        /// <summary>
        /// Converts the rows of one search window into session results. The out list is always
        /// created, even when empty, and the return value is true only when it holds at least one
        /// result.
        /// </summary>
        private static bool TryGetSearchResults<TContent, TController>(WPFComponents.DataDisplay.Hex.ResultsOutput.HexResultsOutputViewContent<TContent, TController> windowSearch, out List<SessionSearchResult> sessionHexSearch)
             where TContent : WPFComponents.DataDisplay.Hex.ResultsOutput.HexResultsOutputViewContent<TContent, TController>
             where TController : WPFComponents.DataDisplay.Hex.ResultsOutput.HexResultsOutputController<TController, TContent>
        {
            sessionHexSearch = new List<SessionSearchResult>();
            
            // The window's control is cast to ResultsList; a null control leaves the list empty,
            // so the method returns false.
            var searchList = (WPFComponents.DataDisplay.Hex.ResultsOutput.ResultsList)windowSearch.Control;
            if (searchList != null)
            {
                for (var i = 0; i < searchList.Items.Count; i++)
                {
                    // Each list item is unwrapped to its results item; the search-specific fields
                    // are read through the SearchResultsItem view of the same object.
                    var resultsItem = ((WPFComponents.DataDisplay.Hex.ResultsOutput.ResultsListItem)searchList.Items[i]).ResultsItem;
                    var res = (resultsItem as WPFComponents.DataDisplay.Hex.Search.SearchResultsItem);

                    if (resultsItem  != null)
                    {
                        var fileParts = res.FileParts;
                        // Colors, highlight level, offset, length, value and value type come from
                        // the results item. Comment is the text of FileParts, or empty when there
                        // are none.
                        var sessionSearchResult = new SessionSearchResult
                            {
                                BgColor = resultsItem.HighlightBgColor,
                                TextColor = resultsItem.HighlightTextColor,
                                HighLightLevel = resultsItem.HighlightLevel,
                                Comment = fileParts != null ? fileParts.ToString() : string.Empty,
                                Length = resultsItem.Length,
                                Offset = resultsItem.Offset,
                                Value = resultsItem.Value,
                                ValueType = resultsItem.ValueType,

                                AdditionalBefore = res.AdditionalBefore,
                                AdditionalAfter = res.AdditionalAfter
                            };


                        // Only results whose source is a file node get a source record; results
                        // from any other source leave Source unset.
                        if (res.Source != null && res.Source is Data.Files.Node)
                        {
                            var node = res.Source as Data.Files.Node;
                            var fs = node.FileSystem;
                            // Index is the node's position among all nodes the file system globs
                            // for its own absolute path, which tells apart nodes sharing one path.
                            // For example, the second of two nodes at the same path gets 1, and -1
                            // means the node was not among the matches.
                            var index = fs.Glob(node.AbsolutePath).ToList().IndexOf(node);

                            sessionSearchResult.Source = new SessionSearchResultSource()
                            {
                                Type  = SearchResultSourceTypeEnum.FileNode,
                                FileSystem = fs.Name,
                                Path = node.AbsolutePath,
                                Index = index
                            };
                        }

                        sessionHexSearch.Add(sessionSearchResult);
                    }
                }
            }
           return sessionHexSearch.Any();
        }

        /// <summary>
        /// Gets the project hash with size or filesystem keay
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        private static SessionProjectHash GetProjectHash(ProjectState project)
        {
            long projectFileSize = 0;
            // A readable project file takes priority: its size in bytes is the hash, e.g. a
            // 1,048,576-byte file gives Size 1048576 and no file system key.
            if (!string.IsNullOrEmpty(project.FilePath))
            {
                try
                {
                    projectFileSize = new FileInfo(project.FilePath).Length;
                    return new SessionProjectHash { Size = projectFileSize };
                }
                catch (Exception ex)
                {
                    // A failure to read the size is logged, and the method falls through to the
                    // file-system key instead of failing the save.
                    LoggerService.WriteError("Failed getting project's size.");
                    LoggerService.WriteError(ex);
                }
            }
            // Without a usable file path, the key is built from the project's file systems; a null
            // or empty key returns a hash with neither field set.
            var fileSystemKey = SessionProjectHash.GetFileSystemsKey(project);

            return string.IsNullOrEmpty(fileSystemKey)
                       ? new SessionProjectHash()
                       : new SessionProjectHash { FileSystems = fileSystemKey };
        }
    }
}
