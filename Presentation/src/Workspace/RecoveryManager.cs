/*
 * Restores saved work into open projects in two ways. At startup, if the session manager reports
 * that recovery is needed, the user is asked whether to recover. On yes, a background thread opens
 * each recorded dump in turn. When each dump finishes loading, its saved session is replayed into
 * the loaded project, and a shared auto-reset event holds the thread so that only one dump loads
 * at a time. ImportSession is public, so a session can also be applied directly to a given
 * project. After recovery, or on no, the recorded crash dump paths are cleared, and unloading the
 * default work item aborts a recovery thread that is still running.
 */
using Common.Resources;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Data.Files;
using Data.Memory;
using Data.Store;
using Presentation.DataDisplay.Hex;
using Presentation.DataDisplay.Hex.ResultsOutput;
using Infrastructure;
using Infrastructure.Interfaces.Tree;
using Logic.Project;
using Logic.Services.FileLoad;
using Logic.Services.Project;
using Logic.Sessions;
using System.Security.Cryptography;
using System.Windows.Forms;
using Utils.Collections;
using Presentation.Services.Document;
using Services.Application;
using Services.Configuration;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using Zalvetor.LegacyPlugins.Search.String;
using Presentation.Core;
using Presentation.DataDisplay;
using Presentation.DataDisplay.Hex.Search;
using Presentation.DataDisplay.Hex.Search.String;
using Presentation.ProjectTree;
using Presentation.Services.ProjectTree;
using Presentation.Workspace.Command;
using System;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Presentation.Workspace
{
    /// <summary>
    /// Recovers dumps after a crash and imports saved sessions into loaded projects
    /// </summary>
    public static class RecoveryManager
    {
        #region Fields

        /// <summary>
        /// Resolved once, when the class is first used; supplies the tree nodes that saved views
        /// and search results are reopened on.
        /// </summary>
        private static readonly ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();

        /// <summary>
        /// Session of the dump being recovered; the recovery thread sets it before each load so
        /// that the load-complete handler can pass it to ImportSession.
        /// </summary>
        private static Session _dumpSession;
        /// <summary>
        /// The load-complete handler signals it to release the recovery thread for the next dump;
        /// it is created unsignalled in Initialize, which must run before any recovery.
        /// </summary>
        private static AutoResetEvent _event;
        /// <summary>
        /// Kept so that the close handler can stop a recovery still in progress.
        /// </summary>
        private static Thread _thread;

        #endregion


        /// <summary>
        /// Must be called before the default work item is created, otherwise the startup recovery
        /// prompt never runs and the recovery thread would wait on a null event.
        /// </summary>
        public static void Initialize()
        {
            _event = new AutoResetEvent(false);

            WorkspaceManager.DefaultWorkitemCreated += OnWorkspaceInitialized;
            WorkspaceManager.DefaultWorkitemUnloaded += OnApplicationClosed;
        }

        /// <summary>
        /// A session whose hashes do not match the project file is rejected with an error message.
        /// Otherwise each part is restored in sequence. An exception stops the remaining steps and
        /// is logged and shown as a generic load error, while the parts already restored stay
        /// applied.
        /// </summary>
        public static void ImportSession(ProjectState projectState, Session session)
        {
            if (!CheckProjectStateHash(projectState, session))
            {
                MessageService.Show(ResourceService.GetString("LoadSessionErrorContent"), ResourceService.GetString("LoadSessionError"), MessageInput.Ok, MessageType.Error);
                return;
            }

            try
            {
                SessionManager.RestoreUtcSettings(projectState, session);

                SessionManager.RestoreReports(projectState, session);

                SessionManager.RestoreSessionBookmarks(projectState, session);

                // Saved hex searches are not restored when the application service reports its
                // reader mode flag.
                if (!ServiceManager.Get<ApplicationService>().IsUFEDReader)
                {
                    if (session.Searches != null)
                    {
                        foreach (var sessionHexSearch in session.Searches)
                        {
                            RestoreSearch(sessionHexSearch, projectState);
                        }
                    }
                }

                SessionManager.RestoreExcludedIndexes(projectState, session);

                SessionManager.RestoreSortings(projectState, session);

                SessionManager.RestoreFavoritesIndexes(projectState, session);

                SessionManager.RestoreWatchLists(projectState, session);

                SessionManager.RestoreCaseInformationFields(projectState, session);

                // Views are reopened only after every other saved part has been restored.
                RestoreViewContents(projectState, session);
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
                MessageService.Show(ResourceService.GetString("LoadSessionErrorCommonContent"), ResourceService.GetString("LoadSessionError"), MessageInput.Ok, MessageType.Error);
            }
        }

        /// <summary>
        /// Returns true when the session carries no hash. Otherwise the project file is hashed with
        /// MD5 and compared with the stored string. SHA-256 is computed and compared only if MD5
        /// matched, so a mismatch fails without reading the file a second time.
        /// </summary>
        private static bool CheckProjectStateHash(ProjectState projectState, Session session)
        {
            // && binds tighter than ||, so this reads: no hash object at all, or both hash strings
            // empty.
            if (session.ProjectHash == null || string.IsNullOrEmpty(session.ProjectHash.MD5) && string.IsNullOrEmpty(session.ProjectHash.SHA256))
                return true;

            string md5 = SessionManager.GetDumpHash(projectState.FilePath, MD5.Create());
            if (md5 != session.ProjectHash.MD5)
                return false;

            string sha256 = SessionManager.GetDumpHash(projectState.FilePath, SHA256.Create());
            if (sha256 != session.ProjectHash.SHA256)
                return false;

            return true;
        }

        /// <summary>
        /// Returns quietly when there are no saved views or the project is no longer loaded, but a
        /// null project with views to restore is treated as a caller error and throws.
        /// </summary>
        private static void RestoreViewContents(ProjectState projectState, Session session)
        {
            if (session.ViewContents == null)
            {
                return;
            }

            if (session.ViewContents.Count == 0)
            {
                return;
            }

            if (projectState == null)
            {
                throw new System.ArgumentException("active project cannot be null");
            }
            if (!ProjectService.Projects.Contains(projectState))
            {
                return;
            }

            foreach (var register in session.ViewContents)
            {
                OpenProjectNode(register, projectState);
            }
        }

        /// <summary>
        /// A blank or unparsable name gives None, which the caller treats as skip; Enum.TryParse
        /// here is case-sensitive and also accepts numeric strings.
        /// </summary>
        private static TreeNodeCategories GetNodeCategory(string nodeCategory)
        {
            if (string.IsNullOrWhiteSpace(nodeCategory))
                return TreeNodeCategories.None;

            TreeNodeCategories nodeCategoryRes;
            if (!Enum.TryParse(nodeCategory, out nodeCategoryRes))
                return TreeNodeCategories.None;

            return nodeCategoryRes;
        }

        /// <summary>
        /// Searches depth-first below root, without comparing root itself, for the first node whose
        /// DataContentTitle equals the saved title (culture-sensitive, case-sensitive). The
        /// children of each node are searched before its later siblings. The match is opened, and
        /// true is returned so that every caller up the recursion stops.
        /// </summary>
        private static bool OpenProjectNode(ITreeNode root, SessionViewContent sessionViewContent)
        {
            for (int i = 0; i < root.Nodes.Count; i++)
            {
                if (String.Compare(root.Nodes[i].DataContentTitle, sessionViewContent.NodeTitle) == 0)
                {
                    DocumentService.Open(root.Nodes[i], root.Nodes[i].ProjectId);
                    return true;
                }

                if (OpenProjectNode(root.Nodes[i], sessionViewContent))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds this project's tree root for the saved category and searches under it; views with
        /// an unknown category are skipped.
        /// </summary>
        private static void OpenProjectNode(SessionViewContent sessionViewContent, ProjectState project)
        {
            var nodeCategory = GetNodeCategory(sessionViewContent.TreeNodeCategory);
            if (nodeCategory != TreeNodeCategories.None)
            {
                ITreeNode root = _projectTreeService.GetNode(project.Guid, nodeCategory, null);
                OpenProjectNode(root, sessionViewContent);
            }
        }

        /// <summary>
        /// Walks WinForms tree nodes for the saved node type. Collection nodes must also match the
        /// saved model type, and categorized-model nodes must match both the model type and the
        /// category name. Data-file categories must match the category name, and any other type
        /// matches on type alone. A match ends the loop at its level and is opened only if it is a
        /// ProjectNode. Other nodes are searched recursively, and a deeper match does not stop the
        /// outer loops.
        /// </summary>
        private static void OpenProjectNode2(TreeNodeCollection nodes, SessionViewContent sessionViewContent, ProjectState project)
        {
            foreach (TreeNode node in nodes)
            {
                bool validNode = false;
                // Exact runtime type comparison, so subclasses of the saved type do not match.
                if (node.GetType() == sessionViewContent.NodeType)
                {
                    if (sessionViewContent.NodeType == typeof (ProjectModelCollection))
                    {
                        var modelsCollectionNode = (ProjectModelCollection) node;
                        if (modelsCollectionNode.ModelCollection.ModelType == sessionViewContent.ModelType)
                        {
                            validNode = true;
                        }
                    }
                    else if (sessionViewContent.NodeType == typeof (ProjectCategorizedModel))
                    {
                        var categorizedModel = (ProjectCategorizedModel) node;
                        if (categorizedModel.Collection.ModelType == sessionViewContent.ModelType &&
                            categorizedModel.Category == sessionViewContent.CategoryName)
                        {
                            validNode = true;
                        }
                    }
                    else if (sessionViewContent.NodeType == typeof (ProjectDataFilesCategory))
                    {
                        var dataFilesCat = (ProjectDataFilesCategory) node;
                        if (dataFilesCat.MediaType == sessionViewContent.CategoryName)
                        {
                            validNode = true;
                        }
                    }
                    else
                    {
                        validNode = true;
                    }
                }

                if (validNode)
                {
                    var projectNode = node as ProjectNode;
                    if (projectNode == null)
                    {
                        break;
                    }
                    DocumentService.Open(projectNode, project.Guid);
                    break;
                }

                OpenProjectNode2(node.Nodes, sessionViewContent, project);
            }
        }


        /// <summary>
        /// Runs when the default work item is created. The prompt is modal. On yes, recovery moves
        /// to a new thread, which blocks between dumps, so this handler returns at once; on no, the
        /// crash record is cleared without loading anything.
        /// </summary>
        private static void OnWorkspaceInitialized(object sender, EventArgs eventArgs)
        {
            if (!SessionManager.IsRecoveryNeeded())
            {
                return;
            }

            var dialogResult = System.Windows.MessageBox.Show(ResourceService.GetString("PresentationWorkspaceRecoveryManagerShouldRecoverText"),
                ResourceService.GetString("PresentationWorkspaceRecoveryManagerShouldRecoverTitle"),
                MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (dialogResult == MessageBoxResult.Yes)
            {
                _thread = new Thread(RecoverDumpSessions);
                _thread.Start();
            }
            else
            {
                ClearCrashInfo();
            }

        }

        /// <summary>
        /// Runs on the recovery thread. For each recorded path and session pair, a loader is picked
        /// by path, and files without one are reported and skipped. Otherwise the open command
        /// runs, and the thread waits until OnDumpLoadCompleted has imported the session, which
        /// keeps _dumpSession matching the dump in flight.
        /// </summary>
        private static void RecoverDumpSessions()
        {
            var recoveryFiles = SessionManager.RecoveryFiles;
            foreach (var recoveryFile in recoveryFiles)
            {
                string path = recoveryFile.Key;
                _dumpSession = recoveryFile.Value;

                var ld = FileLoadService.GetLoaderDescriptor(path);
                OpenFileCommand command;
                if (ld != null)
                    command = new OpenFileCommand(path, ld.Guid, true);
                else
                {
                    System.Windows.Forms.MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandNotSupportedFile", path), ResourceService.GetString("PresentationWorkspaceCommandUnsupportedFile"));
                    continue;
                }
                command.OnProjectLoadComplete += OnDumpLoadCompleted;
                command.Run();
                // The loop continues only once the command raises OnProjectLoadComplete for this
                // run and the handler signals the event.
                _event.WaitOne();
                // Detached after each wait so that a later load does not import this session
                // again.
                command.OnProjectLoadComplete -= OnDumpLoadCompleted;
            }

            // Once recovery finishes, a later creation of the default work item will not prompt
            // again.
            WorkspaceManager.DefaultWorkitemCreated -= OnWorkspaceInitialized;
            ClearCrashInfo();
        }

        /// <summary>
        /// Empties the stored list of recent dump paths and persists the change immediately.
        /// </summary>
        private static void ClearCrashInfo()
        {
            var crashSection = ConfigurationService.GetSection<CrashInfoConfiguration>();
            crashSection.RecentDumpsPath.Clear();
            crashSection.Save();
        }

        /// <summary>
        /// Set comes after the import call so that the recovery thread does not move on and
        /// overwrite _dumpSession before it has been read.
        /// </summary>
        private static void OnDumpLoadCompleted(ProjectState projectState)
        {
            ImportSession(projectState, _dumpSession);
            _event.Set();
        }

        /// <summary>
        /// Restore hex search results list
        /// </summary>
        /// <param name="sessionHexSearch"></param>
        /// <param name="projectState"></param>
        private static void RestoreSearch(SessionHexSearch sessionHexSearch, ProjectState projectState)
        {
            // Searches for a missing or unloaded project are silently dropped.
            if (projectState == null)
            {
                return;
            }

            if (!ProjectService.Projects.Contains(projectState))
            {
                return;
            }

            // Off the UI thread, the call is posted asynchronously to it with the same arguments
            // and this call returns; the posted call passes the checks again and continues below.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall<SessionHexSearch, ProjectState>(RestoreSearch, sessionHexSearch, projectState);
                return;
            }

            // Makes the target project active before its documents are opened.
            ProjectService.ActiveProject = projectState;

            var dataStore = projectState.DataStore;
            // Null when the saved memory description cannot be resolved in this data store, and
            // the search is then dropped.
            var memoryRange = SessionManager.MemorySession2MemoryRange(dataStore, sessionHexSearch.Memory);
            if (memoryRange == null)
            {
                return;
            }

            IDocument parentDocument = null;

            // Picks the tree node that owns the searched memory: the image node for image memory,
            // the file-system node when the range has an owner, and otherwise the memory-range
            // node.
            if (sessionHexSearch.Memory.MemType == MemoryType.Image)
            {
                var node = _projectTreeService.GetImageNodeFromMemoryNode(memoryRange as MemoryNode);
                parentDocument = new NodeWrapper(node);
            }
            else if (memoryRange.Owner != null)
            {
                var fsNode = _projectTreeService.GetFileSystemNodeFromNode(memoryRange.Owner as Node);
                parentDocument = new NodeWrapper(fsNode);
            }
            else
            {
                var memRangeNode = _projectTreeService.GetMemoryRangeNodeFromMemoryNode(memoryRange as MemoryNode);
                parentDocument = new NodeWrapper(memRangeNode);
            }

            if (parentDocument == null)
                return;

            DocumentService.Open(parentDocument, projectState.Guid);
            var view = DocumentService.GetView(projectState.Guid, parentDocument.Guid);
            var container = view as DockContainerWorkItem;
            // The hex view is looked up in the opened document's container; if none is present, no
            // results are restored.
            var firstOrDefault = container.ViewContents.FirstOrDefault(v => v is HexDataDisplayerWorkItem);

            if (firstOrDefault == null)
            {
                return;
            }

            var hexDataDisplayerWorkItem = (HexDataDisplayerWorkItem)firstOrDefault;

            // One new search controller per saved search kind; BeginUpdate and EndUpdate bracket
            // the additions, so all results of a kind are added within one update.
            foreach (var resultsList in sessionHexSearch.SearchResults)
            {
                var searchController = GetController(resultsList.Key, hexDataDisplayerWorkItem);
                searchController.BeginUpdate();

                foreach (SessionSearchResult sessionSearchResult in resultsList.Value)
                {
                    ResultsItem resultsItem = ToResultsItem(projectState.DataStore, sessionSearchResult, resultsList.Key);
                    searchController.AddResult(resultsItem, resultsItem.HighlightLevel, resultsItem.HighlightBgColor, resultsItem.HighlightTextColor);
                }

                searchController.EndUpdate();
            }
        }

        /// <summary>
        /// Return hex search controller depends on search type
        /// </summary>
        /// <param name="typeEnum"></param>
        /// <param name="hexDataDisplayerWorkItem"></param>
        /// <returns></returns>
        private static IAbstractSearchController GetController(SearchResultTypeEnum typeEnum, HexDataDisplayerWorkItem hexDataDisplayerWorkItem)
        {
            IAbstractSearchController searchController = null;
            switch (typeEnum)
            {
                case SearchResultTypeEnum.DataSearch:
                    searchController = hexDataDisplayerWorkItem.CreateNewDataSearch();
                    break;

                case SearchResultTypeEnum.RegexSearch:
                    searchController = hexDataDisplayerWorkItem.CreateNewRegexSearch();
                    break;

                case SearchResultTypeEnum.StringSearch:
                    searchController = hexDataDisplayerWorkItem.CreateNewStringSearch();
                    break;
            }

            return searchController;
        }

        /// <summary>
        /// Convert SessionSearchResult to ResultsItem
        /// </summary>
        /// <param name="result"></param>
        /// <param name="typeEnum"></param>
        /// <returns></returns>
        private static ResultsItem ToResultsItem(DataStore ds, SessionSearchResult result, SearchResultTypeEnum typeEnum)
        {
            // String searches get the string-specific item type, and other kinds get the base type
            // tagged with typeof(SearchResult); in both, the saved comment seeds the file-parts
            // collection.
            SearchResultsItem resultsItem = typeEnum == SearchResultTypeEnum.StringSearch
                ? (SearchResultsItem)new StringSearchResultsItem
                {
                    HighlightBgColor = result.BgColor,
                    HighlightTextColor = result.TextColor,
                    HighlightLevel = result.HighLightLevel,
                    Length = result.Length,
                    Offset = result.Offset,
                    Value = result.Value,
                    ValueType = result.ValueType,
                    AdditionalBefore = result.AdditionalBefore,
                    AdditionalAfter = result.AdditionalAfter,
                    FileParts = new ResultsFilePartCollection(result.Comment)
                }
                : new SearchResultsItem
                {
                    HighlightBgColor = result.BgColor,
                    HighlightTextColor = result.TextColor,
                    HighlightLevel = result.HighLightLevel,
                    Length = result.Length,
                    Offset = result.Offset,
                    Tag = typeof(SearchResult),
                    Value = result.Value,
                    ValueType = result.ValueType,
                    AdditionalBefore = result.AdditionalBefore,
                    AdditionalAfter = result.AdditionalAfter,
                    FileParts = new ResultsFilePartCollection(result.Comment)
                };
            // Only file sources are relinked: the saved path is globbed in the saved file system
            // and the match at the saved index is taken. For example, with three matches, index 2
            // selects the third file, while index 3 leaves Source unset.
            if ((result.Source != null))
            {
                FileSystem fs = ds.FileSystems[result.Source.FileSystem];
                if (fs != null && result.Source.Type == SearchResultSourceTypeEnum.File)
                {
                    var arr = fs.Glob(result.Source.Path).ToArray();
                    if (arr.Length > result.Source.Index)
                    {
                        resultsItem.Source = arr[result.Source.Index];
                    }
                }
            }

            return resultsItem;
        }

        /// <summary>
        /// Runs when the default work item unloads; an exception from stopping the thread is traced
        /// and logged instead of leaving the event handler.
        /// </summary>
        private static void OnApplicationClosed(object sender, EventArgs e)
        {
            try
            {
                if ((_thread != null) && _thread.IsAlive)
                {
                    _thread.Abort();
                }
            }
            catch (Exception threadEx)
            {
                TraceService.Trace(TraceLevel.Frivolous, threadEx.Message);
                ServiceLog.Error(threadEx);
            }
        }
    }
}
