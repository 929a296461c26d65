/*
 * Offers at startup to reload dumps left by a crashed run, reopens each one through
 * OpenFileCommand on a background thread, and replays its saved Session onto the loaded project.
 * Initialize must run first: it creates the AutoResetEvent and subscribes to the workspace's
 * creation and unload events. The recovery thread loads dumps one at a time, blocking on the event
 * until OnDumpLoadCompleted signals it. That handler imports the stored session behind a modal
 * loading window. ImportSession checks the session against the project before restoring settings,
 * searches, marks and open views, and _dumpSession carries each dump's session from the thread to
 * the completion handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Zalvetor;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.LegacyPlugins.Search.String;
using Zalvetor.Logger;
using Common;
using Common.Resources;
using Data;
using Data.Files;
using Data.Memory;
using Data.Models;
using Data.Store;
using Logic.Services.Project;
using Logic.Sessions;
using Services.Configuration;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using Utils.Collections;
using Zalvetor.Common.Services;
using Zalvetor.Logger;
using Common.WPF;
using Infrastructure;
using Infrastructure.Interfaces.Tree;
using Services;
using Utils.Collections;
using WPFComponents.Core;
using WPFComponents.DataDisplay;
using WPFComponents.DataDisplay.Hex;
using WPFComponents.DataDisplay.Hex.ResultsOutput;
using WPFComponents.DataDisplay.Hex.Search;
using WPFComponents.DataDisplay.Hex.Search.String;
using WPFComponents.ModelPresenter.FactoryVM;
using WPFComponents.ProjectTree;
using WPFComponents.Services.ConversationService;
using WPFComponents.Services.Document;
using WPFComponents.Services.ProjectTree;
using WPFComponents.ViewModels.Tree;
using WPFComponents.Windows;
using System.IO;
using System.Windows;
using Zalvetor.LegacyPlugins.Search;
using WPFComponents.Workspace.Command;
using Task = System.Threading.Tasks.Task;

namespace WPFComponents.Workspace
{
    /// <summary>
    /// Handles session recovery: offers to reload crashed dumps after the workspace is initialized, imports saved sessions
    /// into their projects and stops the recovery thread when the application is closed.
    /// </summary>
    public static class RecoveryManager
    {
        /// <summary>
        /// Resolved once when the class is first touched; every tree-node lookup for restoring
        /// views, checking views and restoring searches goes through this instance.
        /// </summary>
        private static readonly ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();

        /// <summary>
        /// Session of the dump the recovery thread is currently loading. It is set before each load
        /// starts and read by OnDumpLoadCompleted, which only works because the loop waits for each
        /// load before starting the next.
        /// </summary>
        private static Session _dumpSession;

        /// <summary>
        /// Set by OnDumpLoadCompleted to release the recovery thread for the next dump. Because it
        /// auto-resets, each Set releases exactly one WaitOne. It is created in Initialize, so
        /// recovery depends on Initialize having run.
        /// </summary>
        private static AutoResetEvent _event;

        /// <summary>
        /// Holds the thread running RecoverDumpSessions so that OnApplicationClosed can stop it if
        /// it is still alive.
        /// </summary>
        private static Thread _thread;

        /// <summary>
        /// Raised with the project Guid after the session data is restored but before the saved
        /// views are reopened, so handlers see restored marks without open documents.
        /// </summary>
        public static event Action<Guid> SessionLoaded;


        /// <summary>
        /// Must run before the workspace raises its default work item events, otherwise the
        /// recovery prompt and thread teardown are never wired up.
        /// </summary>
        public static void Initialize()
        {
            // Created unsignalled so that the first WaitOne in the recovery loop blocks until a
            // load actually completes.
            _event = new AutoResetEvent(false);

            // This handler is removed again at the end of RecoverDumpSessions, so later default
            // work items do not prompt a second time after a recovery.
            WorkspaceManager.DefaultWorkitemCreated += OnWorkspaceInitialized;

            WorkspaceManager.DefaultWorkitemUnloaded += OnApplicationClosed;
        }

        /// <summary>
        /// Applies a saved session to a loaded project. It returns without restoring anything when
        /// sessionPath is null, when the project check fails, or when the check-all setting
        /// differs. Restore errors are caught, logged and reported in one message box, so a failure
        /// partway through leaves the earlier restore steps applied.
        /// </summary>
        public static void ImportSession(ProjectState projectState, Session session, string sessionPath)
        {
            TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionImportingSession"));

            // A session without ProductVersion is only logged as an old version. Nothing else in
            // the import branches on it.
            if (session.SessionCurrentSettings.ProductVersion != null)
            {
                Zalvetor.Logger.LoggerService.WriteDebug("Session version: {0}", session.SessionCurrentSettings.ProductVersion);
            }
            else
            {
                Zalvetor.Logger.LoggerService.WriteDebug("Session version: old version.");
            }

            // Compare expected with actual
            string expectedSessionFileName = OpenFileCommand.GetExpectedSessionFileName(projectState);
            // The expected name is only logged when it matches; a mismatch does not stop the
            // import. A null path is the only case that ends the import at this point.
            if (sessionPath != null)
            {
                if (expectedSessionFileName == Path.GetFileNameWithoutExtension(sessionPath))
                {
                    LoggerService.WriteInfo("Session filename equals expected session filename: " + expectedSessionFileName);
                }
            }
            else
            {
                LoggerService.WriteInfo("No session path.");
                return;
            }

            // Checking session Hash
            if (!CheckProjectStateHash(projectState, session))
            {
                MessageService.Show(ResourceService.GetString("LoadSessionErrorContent"), ResourceService.GetString("LoadSessionError"), MessageInput.Ok, MessageType.Error);

                return;
            }

            // Checking global settings consistency
            bool isSame = CheckSettingsState(session);
            // CheckSettingsState already shows its own message on a mismatch, so this path returns
            // silently.
            if (!isSame)
            {
                return;
            }

            // Restore
            try
            {
                // UTC settings, reports and bookmarks go first; the searches and index-based data
                // follow after the session has been pruned against the current tree.
                SessionManager.RestoreUtcSettings(projectState, session);

                SessionManager.RestoreReports(projectState, session);

                SessionManager.RestoreSessionBookmarks(projectState, session);

                // Hex searches are skipped when the reader-mode flag is set or none were saved.
                // Each RestoreSearch may hand itself to the UI thread and return before its work
                // is done.
                if (!WorkspaceManager.IsUFEDReader && session.Searches != null)
                {
                    foreach (SessionHexSearch hexSearch in session.Searches)
                    {
                        RestoreSearch(hexSearch, projectState);
                    }
                }

                // Prunes favorites, excluded and translation entries tied to views whose nodes no
                // longer exist, before the index-based restores below read those lists.
                RemoveObsoleteIndexes(projectState, session);

                // Saved keys take precedence, and the index-based list is the fallback when the
                // session holds no keys. The same rule applies to favorites and exclusions below.
                if (session.TranslationKeys != null)
                {
                    SessionManager.RestoreTranslationsByKeys(projectState, session);
                }
                else
                {
                    SessionManager.RestoreTranslations(projectState, session);
                }

                SessionManager.RestorePositionAddresses(projectState, session);

                // Favorites keys go through the same RestoreExcludedKeys call as exclusions; the
                // true flag is what distinguishes this call from the false one for excluded keys.
                if (session.FavoritesKeys != null)
                {
                    SessionManager.RestoreExcludedKeys(projectState, session, true);
                }
                else
                {
                    SessionManager.RestoreFavoritedIndexes(projectState, session);
                }

                if (session.ExcludedKeys != null)
                {
                    SessionManager.RestoreExcludedKeys(projectState, session, false);
                }
                else
                {
                    SessionManager.RestoreExcludedIndexes(projectState, session);
                }

                SessionManager.RestoreSortings(projectState, session);

                SessionManager.RestoreWatchLists(projectState, session);

                SessionManager.RestoreCaseInformationFields(projectState, session);

                // Handlers run synchronously on the importing thread, which during crash recovery
                // is a task-pool thread.
                if (SessionLoaded != null)
                {
                    SessionLoaded(projectState.Guid);
                }

                // Views are reopened last so that the documents they open show the restored
                // favorites, exclusions, translations and sortings.
                RestoreViewContents(projectState, session);

                TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionLoaded"));
            }
            catch (Exception e)
            {
                ServiceLog.Error(e);
                MessageService.Show(ResourceService.GetString("LoadSessionErrorCommonContent"), ResourceService.GetString("LoadSessionError"), MessageInput.Ok, MessageType.Error);
            }
        }

        /// <summary>
        /// Returns true at once when the session has no excluded indexes and no excluded keys,
        /// because the check-all flag only matters for interpreting exclusions. Otherwise it
        /// compares the saved CheckAllByDefault with the current CheckAllEntities. Example: saved
        /// true, current false, 3 excluded keys → an error names the saved value and the method
        /// returns false.
        /// </summary>
        private static bool CheckSettingsState(Session session)
        {
            LoggerService.WriteDebug("Original project settings: Recover deleted data: {0}, Contains garbage: {1}", session.SessionCurrentSettings.RecoverDeletedData, session.SessionCurrentSettings.ContainsGarbage);

            // Count of the excluded entities
            int countOfExlIndexes = session.ExcludedIndexes == null ? 0 : session.ExcludedIndexes.Count;
            int countOfExlKeys = session.ExcludedKeys == null ? 0 : session.ExcludedKeys.Count;
            if (countOfExlIndexes == 0 && countOfExlKeys == 0)
            {
                return true;
            }

            // Checking Check All flag
            bool contains = session.SessionCurrentSettings.CheckAllByDefault;
            ViewsConfiguration settings = ConfigurationService.GetSection<ViewsConfiguration>();
            bool containsCurrent = settings.CheckAllEntities;

            bool isSame = contains == containsCurrent;
            if (!isSame)
            {
                // The message quotes the session's saved value, telling the user which setting the
                // session expects.
                string content = contains ? ResourceService.GetString("GlobalTrue") : ResourceService.GetString("GlobalFalse");
                MessageService.Show(ResourceService.GetString("LoadSessionCheckSettingsErrorContent", content), ResourceService.GetString("LoadSessionError"),
                                    MessageInput.Ok, MessageType.Error);
            }

            return isSame;
        }

        /// <summary>
        /// Checks only the first criterion present, in this order: file size, file-system key, MD5,
        /// SHA256. A null ProjectHash, or one with none of them set, passes. Example: Size 1048576
        /// with FileSystems also set → only the file length is compared.
        /// </summary>
        private static bool CheckProjectStateHash(ProjectState projectState, Session session)
        {
            if (session.ProjectHash == null)
            {
                return true;
            }

            // When the file length cannot be read, the error is logged and the check passes, so
            // the import continues rather than blocking on an unreadable file.
            if (session.ProjectHash.Size > 0)
            {
                Zalvetor.Logger.LoggerService.WriteInfo("Checking session file size: " + session.ProjectHash.Size);
                try
                {
                    // The length comes from the project file on disk at FilePath; a positive saved
                    // size must equal it byte for byte.
                    global::Utils.LongPaths.LongFileInfo longFileInfo = new global::Utils.LongPaths.LongFileInfo(projectState.FilePath);
                    Zalvetor.Logger.LoggerService.WriteInfo("File length is: " + longFileInfo.Length);
                    return session.ProjectHash.Size == longFileInfo.Length;
                }
                catch (Exception ex)
                {
                    Zalvetor.Logger.LoggerService.WriteError("Failed checking project size.");
                    Zalvetor.Logger.LoggerService.WriteError(ex);
                }

                return true;
            }

            // The saved key must equal, as an exact string, the key built from the project's
            // current file systems.
            if (!string.IsNullOrEmpty(session.ProjectHash.FileSystems))
            {
                string fileSystemsKey = SessionProjectHash.GetFileSystemsKey(projectState);

                Zalvetor.Logger.LoggerService.WriteInfo("Checking session file system names: " + session.ProjectHash.FileSystems);
                bool isEqual = session.ProjectHash.FileSystems == SessionProjectHash.GetFileSystemsKey(projectState);
                Zalvetor.Logger.LoggerService.WriteInfo("Current session file system names are: " + fileSystemsKey);
                return isEqual;
            }

            // Both hash checks use ordinal string equality, so the hex text from GetDumpHash must
            // match the stored value's formatting, including letter case.
            if (!string.IsNullOrEmpty(session.ProjectHash.MD5))
            {
                Zalvetor.Logger.LoggerService.WriteInfo("Comparing session MD5: " + session.ProjectHash.MD5);
                var md5 = System.Security.Cryptography.MD5.Create();
                string projectHash = SessionManager.GetDumpHash(projectState.FilePath, md5);
                Zalvetor.Logger.LoggerService.WriteInfo("Project MD5 " + projectHash);
                return projectHash == session.ProjectHash.MD5;
            }

            if (!string.IsNullOrEmpty(session.ProjectHash.SHA256))
            {
                Zalvetor.Logger.LoggerService.WriteInfo("Comparing session SHA256: " + session.ProjectHash.SHA256);
                var md5 = System.Security.Cryptography.SHA256.Create();
                string projectHash = SessionManager.GetDumpHash(projectState.FilePath, md5);
                Zalvetor.Logger.LoggerService.WriteInfo("Project SHA256 " + projectHash);
                return projectHash == session.ProjectHash.SHA256;
            }

            // No criterion recorded means nothing can be compared, so the session is accepted.
            return true;
        }

        /// <summary>
        /// Removes all internal indexes (Favorites indexes, Excluded indexes and Translations indexes) that are not present in the case.
        /// </summary>
        /// <param name="projectState">Current case.</param>
        /// <param name="session">Session to manage.</param>
        public static void RemoveObsoleteIndexes(ProjectState projectState, Session session)
        {
            // The null and empty checks come before the project null check, so a null project with
            // no view contents returns quietly instead of throwing.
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
                throw new ArgumentException("active project cannot be null");
            }

            // Projects not in ProjectService.Projects are left untouched, and so is the session.
            if (!ProjectService.Projects.Contains(projectState))
            {
                return;
            }

            // Each saved view is looked up in check-only mode, so nothing opens. Only views that
            // can no longer be found cause entries to be removed.
            foreach (SessionViewContent vc in session.ViewContents)
            {
                if (!CanOpenProjectNode(vc, projectState))
                {
                    // For a missing analyzed-data view, every favorite, excluded and translation
                    // entry whose ObjectType equals the view's model type is dropped.
                    if (typeof(Model).IsAssignableFrom(vc.ModelType) &&
                              vc.TreeNodeCategory == TreeNodeCategories.AnalyzedData.ToString())
                    {
                        session.FavoritesIndexes.RemoveWhere(f => f.ObjectType == vc.ModelType);
                        session.ExcludedIndexes.RemoveWhere(f => f.ObjectType == vc.ModelType);
                        session.Translations.RemoveWhere(f => f.ObjectType == vc.ModelType);
                    }
                    else if (vc.ModelType == typeof(Node) && vc.TreeNodeCategory == TreeNodeCategories.DataFiles.ToString() && !string.IsNullOrEmpty(vc.CategoryName))
                    {
                        session.FavoritesIndexes.RemoveWhere(f => f.ObjectType == vc.ModelType && f.Tag == vc.CategoryName);
                        session.ExcludedIndexes.RemoveWhere(f => f.ObjectType == vc.ModelType && f.Tag == vc.CategoryName);
                    }
                }

            }
        }

        

        /// <summary>
        /// Reopens each saved view in the project tree, with the same guards as
        /// RemoveObsoleteIndexes. The trace is written only when there is something to open.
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

            TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionViews"));

            if (projectState == null)
            {
                throw new ArgumentException("active project cannot be null");
            }

            if (!ProjectService.Projects.Contains(projectState))
            {
                return;
            }

            foreach (SessionViewContent vc in session.ViewContents)
            {
                OpenProjectNode(vc, projectState);
            }
        }

        /// <summary>
        /// Maps the stored category text to the enum; null, blank or unparseable text gives
        /// Unknown. Enum.TryParse here is case-sensitive and also accepts numeric text.
        /// </summary>
        private static TreeNodeCategories GetNodeCategory(string nodeCategory)
        {
            if (string.IsNullOrWhiteSpace(nodeCategory))
            {
                return TreeNodeCategories.Unknown;
            }

            TreeNodeCategories category;

            if (!Enum.TryParse(nodeCategory, out category))
            {
                return TreeNodeCategories.Unknown;
            }

            return category;
        }

        /// <summary>
        /// Lookup for version-0 views: a pre-order search comparing DataContentTitle with the saved
        /// NodeTitle using String.Compare, which is culture-aware and case-sensitive. The first
        /// match is opened unless onlyCheck is set, and the result tells whether any node matched.
        /// </summary>
        private static bool OpenProjectNode_Old(ITreeNode root, SessionViewContent sessionViewContent, bool onlyCheck = false)
        {
            if (String.Compare(root.DataContentTitle, sessionViewContent.NodeTitle) == 0)
            {
                if (!onlyCheck)
                {
                    DocumentService.Open(root, root.ProjectId);
                }

                return true;
            }

            // Each child's own title is tested before its subtree is searched, and the subtree is
            // searched before the next sibling, so the earliest match in tree order wins.
            for (int i = 0; i < root.Nodes.Count; i++)
            {
                if (String.Compare(root.Nodes[i].DataContentTitle, sessionViewContent.NodeTitle) == 0)
                {
                    if (!onlyCheck)
                    {
                        DocumentService.Open(root.Nodes[i], root.Nodes[i].ProjectId);
                    }

                    return true;
                }

                if (OpenProjectNode_Old(root.Nodes[i], sessionViewContent, onlyCheck))
                {
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// Walks a backslash-separated path of titles down from parent, matching
        /// case-insensitively. Example: "Apps\Chat" finds a child titled "apps", then its child
        /// "Chat". A trailing separator, as in "Apps\", ends on the "Apps" node.
        /// </summary>
        private static ITreeNode FindNodeByPath(ITreeNode parent, string path)
        {
            var list = path.Split('\\');
            // When no non-empty segment is left, the path has been consumed and the current node
            // is the target.
            if (list.Count(s => s.Length > 0) == 0)
            {
                return parent;
            }

            // Segments remain but the node has no children, so the path cannot be resolved.
            if (!parent.Nodes.Any())
            {
                return null;
            }

            var title = list[0];
            foreach (var item in parent.Nodes)
            {
                // The first child with a matching title is followed; later siblings with the same
                // title are never searched.
                if (string.Compare(item.DataContentTitle, title, true) == 0)
                {
                    return FindNodeByPath(item, string.Join("\\", list.Skip(1)));
                }
            }

            return null;
        }

        /// <summary>
        /// Lookup for versioned views. It tests root against these rules in order: fixed
        /// single-view categories, a carving node, a saved path, then a rule chosen by category
        /// (model type, node type, manual evidence or data files). If none matches, it recurses
        /// into the children. It returns true on the first match and opens that node unless
        /// onlyCheck is set.
        /// </summary>
        private static bool OpenProjectNode_New(ITreeNode root, SessionViewContent sessionViewContent, bool onlyCheck = false)
        {
            // Local Variables
            bool nodeExpanded = false;

            // Check same node category
            if ((root.NodeCategory == TreeNodeCategories.ExtractionSummary && sessionViewContent.TreeNodeCategory == TreeNodeCategories.ExtractionSummary.ToString()) ||
               (root.NodeCategory == TreeNodeCategories.DeviceInfo && sessionViewContent.TreeNodeCategory == TreeNodeCategories.DeviceInfo.ToString()) ||
               (root.NodeCategory == TreeNodeCategories.TimeLine && sessionViewContent.TreeNodeCategory == TreeNodeCategories.TimeLine.ToString()) ||
               (root.NodeCategory == TreeNodeCategories.Bookmarks && sessionViewContent.TreeNodeCategory == TreeNodeCategories.Bookmarks.ToString()) ||
               (root.NodeCategory == TreeNodeCategories.EntityBookmarks && sessionViewContent.TreeNodeCategory == TreeNodeCategories.EntityBookmarks.ToString()) ||
               (root.NodeCategory == TreeNodeCategories.Maleware && sessionViewContent.TreeNodeCategory == TreeNodeCategories.Maleware.ToString()) ||
               (root.NodeCategory == TreeNodeCategories.DeviceLocations && sessionViewContent.TreeNodeCategory == TreeNodeCategories.DeviceLocations.ToString()) ||
               (root.NodeCategory == TreeNodeCategories.ProjectAnalitics && sessionViewContent.TreeNodeCategory == TreeNodeCategories.ProjectAnalitics.ToString() && sessionViewContent.NodeType == null))
            {
                if (!onlyCheck)
                {
                    DocumentService.Open(root, root.ProjectId);
                }

                return true;
            }

            // Carving matches only a node whose runtime type is exactly ImageCarvingNode, not a
            // derived type.
            if (sessionViewContent.TreeNodeCategory == TreeNodeCategories.Carving.ToString())
            {
                if (root.GetType() == typeof(ImageCarvingNode))
                {
                    if (!onlyCheck)
                    {
                        DocumentService.Open(root, root.ProjectId);
                    }

                    return true;
                }
            }

            // Check path
            if (!string.IsNullOrEmpty(sessionViewContent.Path))
            {
                var result = FindNodeByPath(root, sessionViewContent.Path);
                if (result != null)
                {
                    if (!onlyCheck)
                    {
                        DocumentService.Open(result, root.ProjectId);
                    }

                    return true;
                }

                return false;
            }

            // Check on same node type
            if (sessionViewContent.TreeNodeCategory == TreeNodeCategories.AnalyzedData.ToString())
            {
                Type nodeModelType = null;

                // Analyzed data collections
                ModelCategorizedCollectionNode modelCategorizedCollectionNode = root as ModelCategorizedCollectionNode;
                if (modelCategorizedCollectionNode != null)
                {
                    nodeModelType = modelCategorizedCollectionNode.ModelType;
                }
                else
                {
                    // Analyzed data nodes
                    ModelNode modelNode = root as ModelNode;
                    if (modelNode != null)
                    {
                        nodeModelType = modelNode.ModelType;
                    }
                }

                // Compare model types and skip other model types
                if (nodeModelType != null && nodeModelType == sessionViewContent.ModelType)
                {
                    // Mode specific
                    if (!string.IsNullOrEmpty(sessionViewContent.CategoryName))
                    {
                        if (sessionViewContent.CategoryName == root.LocalizedName)
                        {
                            if (!onlyCheck)
                            {
                                DocumentService.Open(root, root.ProjectId);
                            }

                            return true;
                        }
                    }
                    else
                    {
                        if (!onlyCheck)
                        {
                            DocumentService.Open(root, root.ProjectId);
                        }

                        return true;
                    }
                }
            }


            else if (sessionViewContent.TreeNodeCategory == TreeNodeCategories.ProjectAnalitics.ToString())
            {
                // Matches on the exact runtime type of the node against the saved NodeType.
                if (sessionViewContent.NodeType == root.GetType())
                {
                    // Mode specific
                    if (!string.IsNullOrEmpty(sessionViewContent.CategoryName))
                    {
                        if (sessionViewContent.CategoryName == root.LocalizedName)
                        {
                            if (!onlyCheck)
                            {
                                DocumentService.Open(root, root.ProjectId);
                            }

                            return true;
                        }
                    }
                    else
                    {
                        if (!onlyCheck)
                        {
                            DocumentService.Open(root, root.ProjectId);
                        }

                        return true;
                    }
                }
            }
            else if (sessionViewContent.TreeNodeCategory == TreeNodeCategories.CameraEvidence.ToString() || sessionViewContent.TreeNodeCategory == TreeNodeCategories.PhoneEvidence.ToString())
            {
                ManualEvidenceMainNode evidence = root as ManualEvidenceMainNode;
                if (evidence != null)
                {
                    foreach (ITreeNode node in evidence.Nodes)
                    {
                        ManualEvidenceCategoryNode nodeCat = node as ManualEvidenceCategoryNode;
                        if (nodeCat != null && nodeCat.ModelType == sessionViewContent.ModelType)
                        {
                            foreach (ManualEvidenceNode mnode in nodeCat.Nodes)
                            {
                                if (mnode.MediaType == sessionViewContent.CategoryName)
                                {
                                    if (!onlyCheck)
                                    {
                                        DocumentService.Open(mnode, root.ProjectId);
                                    }

                                    nodeExpanded = true;
                                    return nodeExpanded;
                                }
                            }
                        }
                    }
                }
            }
            else if (sessionViewContent.TreeNodeCategory == TreeNodeCategories.DataFiles.ToString())
            {
                // Only direct children of a DataFilesNode are compared, by MediaType against the
                // saved category name.
                DataFilesNode dataParent = root as DataFilesNode;
                if (dataParent != null)
                {
                    foreach (DataFileNode mnode in root.Nodes)
                    {
                        if (mnode.MediaType == sessionViewContent.CategoryName)
                        {
                            if (!onlyCheck)
                            {
                                DocumentService.Open(mnode, root.ProjectId);
                            }

                            nodeExpanded = true;
                            return nodeExpanded;
                        }
                    }
                }
            }

            // When no rule matched at this node, the children are searched in order and the first
            // success ends the search.
            foreach (ITreeNode node in root.Nodes)
            {
                var b = OpenProjectNode_New(node, sessionViewContent, onlyCheck);
                if (b)
                {
                    nodeExpanded = true;
                    break;
                }
            }

            return nodeExpanded;
        }

        

        /// <summary>
        /// Reopens a saved conversation. It picks the model by position when IndexInCollection is
        /// above 0, otherwise by the saved key, then wraps it in a view model and opens it.
        /// Example: index 0 and a null key → nothing opens. A missing collection or item returns
        /// quietly, and any exception is logged, not rethrown.
        /// </summary>
        private static void OpenConversation(SessionViewContent sessionConversation, ProjectState project)
        {
            try
            {
                IModelCollection mc = project.DataStore.Models[sessionConversation.ModelType];

                if (mc == null)
                {
                    return;
                }

                ModelPresenter.ModelVM entityVM = null;

                if (sessionConversation.IndexInCollection > 0)
                {
                    // Pairs each model with its zero-based position. Example: IndexInCollection 5
                    // selects the sixth model, found by walking the collection from the start.
                    var items = mc.Cast<Model>().Select((item, index) => new { Index = index, Model = item });

                    var indexedItem = items.FirstOrDefault(i => i.Index == sessionConversation.IndexInCollection);

                    if (indexedItem == null)
                    {
                        return;
                    }

                    entityVM = ModelVMFactory.WrapModel(indexedItem.Model);
                    // Index is copied onto the view model only on this path; the key path leaves
                    // it at its default.
                    entityVM.Index = sessionConversation.IndexInCollection;
                }
                else if (sessionConversation.KeyInCollection != null)
                {
                    foreach (Model item in mc)
                    {
                        // The first model whose key matches the saved key is used.
                        if (item.EqualsByKey(sessionConversation.KeyInCollection))
                        {
                            entityVM = ModelVMFactory.WrapModel(item);
                            break;
                        }
                    }
                }

                if (entityVM != null)
                {
                    ConversationService.OpenConversation(entityVM, project);
                }
            }
            catch (Exception e)
            {
                ServiceLog.Error(e);
            }
        }

        /// <summary>
        /// Check-only counterpart of OpenProjectNode. Views with no known tree category report
        /// true, so conversation views and the like are never treated as obsolete. Version 0 uses
        /// the title search, and any other version uses the rule-based search.
        /// </summary>
        private static bool CanOpenProjectNode(SessionViewContent sessionViewContent, ProjectState project)
        {
            // Get node category for session
            TreeNodeCategories category = GetNodeCategory(sessionViewContent.TreeNodeCategory);

            if (category != TreeNodeCategories.Unknown)
            {
                // Retreiving root node for the session content
                ITreeNode root = _projectTreeService.GetNode(project.Guid, category);

                if (sessionViewContent.Version == 0)
                {
                    return OpenProjectNode_Old(root, sessionViewContent, true);
                }
                else
                {
                    return OpenProjectNode_New(root, sessionViewContent, true);
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same dispatch as CanOpenProjectNode but actually opens the node. For an unknown
        /// category, only the CategoryName "Conversation" is handled; other views are ignored.
        /// </summary>
        private static void OpenProjectNode(SessionViewContent sessionViewContent, ProjectState project)
        {
            // Get node category for session
            TreeNodeCategories category = GetNodeCategory(sessionViewContent.TreeNodeCategory);
            if (category != TreeNodeCategories.Unknown)
            {
                // Retreiving root node for the session content
                ITreeNode root = _projectTreeService.GetNode(project.Guid, category);

                if (sessionViewContent.Version == 0)
                {
                    OpenProjectNode_Old(root, sessionViewContent);
                }
                else
                {
                    OpenProjectNode_New(root, sessionViewContent);
                }
            }
            else
            {
                if (sessionViewContent.CategoryName == "Conversation")
                {
                    OpenConversation(sessionViewContent, project);
                }
            }
        }

        /// <summary>
        /// Depth-first search of a Windows Forms tree for a node whose runtime type equals the
        /// saved NodeType. Collection, categorized and data-files nodes also need a matching model
        /// type or category; any other type matches on type alone. The first match at a level ends
        /// the loop at that level.
        /// </summary>
        private static void OpenProjectNode2(System.Windows.Forms.TreeNodeCollection nodes, SessionViewContent sessionViewContent,
                                            ProjectState project)
        {
            foreach (System.Windows.Forms.TreeNode node in nodes)
            {
                bool shouldOpen = false;
                if (node.GetType() == sessionViewContent.NodeType)
                {
                    if (sessionViewContent.NodeType == typeof(ProjectModelCollection))
                    {
                        ProjectModelCollection projectModelCollection = (ProjectModelCollection)node;
                        if (projectModelCollection.ModelCollection.ModelType == sessionViewContent.ModelType)
                        {
                            shouldOpen = true;
                        }
                    }
                    else if (sessionViewContent.NodeType == typeof(ProjectCategorizedModel))
                    {
                        ProjectCategorizedModel categorizedModel = (ProjectCategorizedModel)node;
                        if (categorizedModel.Collection.ModelType == sessionViewContent.ModelType &&
                            categorizedModel.Category == sessionViewContent.CategoryName)
                        {
                            shouldOpen = true;
                        }
                    }
                    else if (sessionViewContent.NodeType == typeof(ProjectDataFilesCategory))
                    {
                        ProjectDataFilesCategory dataFilesCategory = (ProjectDataFilesCategory)node;
                        if (dataFilesCategory.MediaType == sessionViewContent.CategoryName)
                        {
                            shouldOpen = true;
                        }
                    }
                    else
                    {
                        shouldOpen = true;
                    }
                }

                if (shouldOpen)
                {
                    var projectNode = node as WPFComponents.ProjectTree.ProjectNode;
                    // A matching node that is not a ProjectNode ends this level's loop without
                    // opening anything.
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
        /// Runs when the default work item is created. If recovery is needed, the user is asked.
        /// Yes starts the recovery thread; No clears the stored dump list right away.
        /// </summary>
        private static void OnWorkspaceInitialized(object sender, EventArgs eventArgs)
        {
            if (!SessionManager.IsRecoveryNeeded())
            {
                return;
            }

            var show = MessageBox.Show(ResourceService.GetString("PresentationWorkspaceRecoveryManagerShouldRecoverText"),
                                        ResourceService.GetString("PresentationWorkspaceRecoveryManagerShouldRecoverTitle"),
                                        MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (show == MessageBoxResult.Yes)
            {
                // The loop runs off the UI thread because it blocks on _event for every dump while
                // the UI thread shows the loading window.
                _thread = new Thread(RecoverDumpSessions);
                _thread.Start();
            }
            else
            {
                ClearCrashInfo();
            }
        }

        /// <summary>
        /// Walks the saved dump-to-session pairs. Each dump is opened with its loader, and the
        /// thread waits until OnDumpLoadCompleted signals before moving on. Once every dump has
        /// been handled, the workspace handler is unsubscribed and the crash info is cleared.
        /// </summary>
        private static void RecoverDumpSessions()
        {
            // Get recovery files
            var dumpSessions = SessionManager.RecoveryFiles;

            foreach (var pair in dumpSessions)
            {
                string dumpFile = pair.Key;

                // save session, resotre current project after dump load completed
                _dumpSession = pair.Value;
                var fileLoaderDescriptor = Logic.Services.FileLoad.FileLoadService.GetLoaderDescriptor(dumpFile);
                OpenFileCommand openFileCommand;
                if (fileLoaderDescriptor != null)
                {
                    openFileCommand = new OpenFileCommand(dumpFile, fileLoaderDescriptor.Guid, true);
                }
                else
                {
                    // A dump with no loader is reported and skipped; no load is started, so the
                    // loop must not wait on the event for it.
                    System.Windows.Forms.MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandNotSupportedFile", dumpFile),
                                                         ResourceService.GetString("PresentationWorkspaceCommandUnsupportedFile"));
                    continue;
                }

                // Subscribing before Run ensures the completion cannot be raised before the
                // handler is attached.
                openFileCommand.OnProjectLoadComplete += OnDumpLoadCompleted;

                openFileCommand.Run();

                // Blocks until OnDumpLoadCompleted sets the event; OnApplicationClosed can end the
                // wait by aborting the thread.
                _event.WaitOne();

                // Unsubscribing keeps a later completion of this command from signalling the event
                // out of turn.
                openFileCommand.OnProjectLoadComplete -= OnDumpLoadCompleted;
            }

            WorkspaceManager.DefaultWorkitemCreated -= OnWorkspaceInitialized;

            ClearCrashInfo();
        }

        /// <summary>
        /// Empties RecentDumpsPath and saves the section. This runs both after recovery finishes
        /// and when the user declines it.
        /// </summary>
        private static void ClearCrashInfo()
        {
            // We are done restoring
            var crashInfo = ConfigurationService.GetSection<CrashInfoConfiguration>();
            crashInfo.RecentDumpsPath.Clear();
            crashInfo.Save();
        }


        /// <summary>
        /// Handles the end of one dump load. A null project skips the import but still sets the
        /// event, so the recovery loop continues. Otherwise a modal loading window is created on
        /// the UI thread; once it has loaded, the import runs on a task-pool thread and the window
        /// closes on the UI thread afterward.
        /// </summary>
        private static void OnDumpLoadCompleted(ProjectState projectState)
        {
            if (projectState != null)
            {
                WorkspaceManager.SafeThreadCall(() =>
                {
                    var loadingSessionWindow = WorkspaceManager.CreateWindow<LoadingSessionWindow>();
                    // The import starts only after the window has loaded, so the dialog is already
                    // on screen while the session is applied.
                    loadingSessionWindow.Loaded += (sender, args) =>
                                               {
                                                   Task.Factory.StartNew(() =>
                                                   {
                                                       // No session file path is known here, so an empty
                                                       // path is passed; it only feeds the logged file-name
                                                       // comparison and lets the import continue.
                                                       ImportSession(projectState, _dumpSession, string.Empty);
                                                       SessionService.RemoveDirtyProject(ProjectService.ActiveProject);
                                                   })
                                               .ContinueWith(t =>
                                               {
                                                   // Scheduled on the synchronization context captured
                                                   // inside the Loaded handler, which is the UI
                                                   // thread's, and run whether or not the import task
                                                   // faulted, so the dialog is always closed.
                                                   loadingSessionWindow.Close();
                                               }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
                                               };
                    loadingSessionWindow.ShowDialog();
                });
            }

            // Setting the event on every path releases the recovery thread for the next dump.
            _event.Set();
        }

        /// <summary>
        /// Restores one saved hex search. If called off the UI thread, it queues itself there
        /// asynchronously and returns at once. On the UI thread it activates the project and maps
        /// the saved memory to a range. It then opens the matching node's document and replays the
        /// results into fresh searches on its hex view.
        /// </summary>
        private static void RestoreSearch(SessionHexSearch sessionHexSearch, ProjectState projectState)
        {
            if (projectState == null)
            {
                return;
            }

            if (!ProjectService.Projects.Contains(projectState))
            {
                return;
            }

            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall(RestoreSearch, sessionHexSearch, projectState);

                return;
            }

            // Makes this project active before its document is opened.
            ProjectService.ActiveProject = projectState;

            var ds = projectState.DataStore;
            // When the saved memory cannot be mapped to a range in this data store, the search is
            // dropped without a message.
            var range = SessionManager.MemorySession2MemoryRange(ds, sessionHexSearch.Memory);
            if (range == null)
            {
                return;
            }

            TraceService.Trace(TraceLevel.Info, ResourceService.GetString("RestoreSessionSearches"));

            IDocument doc = null;
            // The node is chosen by memory kind: image memory uses the image node, a range with an
            // owner uses the owner's file-system node, and anything else uses the memory-range
            // node.
            if (sessionHexSearch.Memory.MemType == MemoryType.Image)
            {
                var n = _projectTreeService.GetImageNodeFromMemoryNode(range as MemoryNode);
                doc = new NodeWrapper(n);
            }
            else if (range.Owner != null)
            {
                var n = _projectTreeService.GetFileSystemNodeFromNode(range.Owner as Node);
                doc = new NodeWrapper(n);
            }
            else
            {
                var n = _projectTreeService.GetMemoryRangeNodeFromMemoryNode(range as MemoryNode);
                doc = new NodeWrapper(n);
            }

            if (doc == null)
            {
                return;
            }

            DocumentService.Open(doc, projectState.Guid);
            // The hex displayer is looked up among the opened document's views; without one the
            // search cannot be shown and is dropped.
            var dockContainerWorkItem = (DockContainerWorkItem)DocumentService.GetView(projectState.Guid, doc.Guid);
            HexDataDisplayerWorkItem hexDataDisplayerWorkItem =
                (HexDataDisplayerWorkItem)dockContainerWorkItem.ViewContents.FirstOrDefault(v => v is HexDataDisplayerWorkItem);
            if (hexDataDisplayerWorkItem == null)
            {
                return;
            }

            // Each result type gets its own new search controller. Results are added between
            // BeginUpdate and EndUpdate, so the controller can batch them.
            foreach (KeyValuePair<SearchResultTypeEnum, List<SessionSearchResult>> resultsList in sessionHexSearch.SearchResults)
            {
                var searchController = GetController(resultsList.Key, hexDataDisplayerWorkItem);
                searchController.BeginUpdate();
                foreach (var result in resultsList.Value)
                {
                    var resultsItem = ToResultsItem(projectState.DataStore, result, resultsList.Key);
                    searchController.AddResult(resultsItem, resultsItem.HighlightLevel, resultsItem.HighlightBgColor, resultsItem.HighlightTextColor);
                }

                searchController.EndUpdate();
            }
        }

        /// <summary>
        /// Creates a new search on the hex view for Data, Regex or String results. Any other value
        /// returns null.
        /// </summary>
        private static IAbstractSearchController GetController(SearchResultTypeEnum typeEnum, HexDataDisplayerWorkItem hexDataDisplayerWorkItem)
        {
            IAbstractSearchController controller = null;
            switch (typeEnum)
            {
                case SearchResultTypeEnum.Data:
                    controller = hexDataDisplayerWorkItem.CreateNewDataSearch();
                    break;

                case SearchResultTypeEnum.Regex:
                    controller = hexDataDisplayerWorkItem.CreateNewRegexSearch();
                    break;
                case SearchResultTypeEnum.String:
                    controller = hexDataDisplayerWorkItem.CreateNewStringSearch();
                    break;
            }

            return controller;
        }

        /// <summary>
        /// Builds a displayable result from a saved one. String results become
        /// StringSearchResultsItem; other types become SearchResultsItem tagged with the
        /// string-search SearchResult type. In both, the saved comment becomes the file parts, and
        /// then the source file is resolved.
        /// </summary>
        private static ResultsItem ToResultsItem(DataStore ds, SessionSearchResult result, SearchResultTypeEnum typeEnum)
        {
            SearchResultsItem resultsItem;
            if (typeEnum == SearchResultTypeEnum.String)
            {
                resultsItem = new StringSearchResultsItem()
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
                    FileParts = new ResultsFilePartCollection(result.Comment),
                };
            }
            else
            {
                resultsItem = new SearchResultsItem()
                {
                    HighlightBgColor = result.BgColor,
                    HighlightTextColor = result.TextColor,
                    HighlightLevel = result.HighLightLevel,
                    Length = result.Length,
                    Offset = result.Offset,
                    Tag = typeof(Zalvetor.LegacyPlugins.Search.String.SearchResult),
                    Value = result.Value,
                    ValueType = result.ValueType,
                    AdditionalBefore = result.AdditionalBefore,
                    AdditionalAfter = result.AdditionalAfter,
                    FileParts = new ResultsFilePartCollection(result.Comment),
                };
            }

            // The source file system is looked up by name. If not found, a space is inserted
            // before the first '(' and the lookup retried, and the altered name is written back
            // into the saved result. Example: "Data(1)" becomes "Data (1)". A missing file system
            // is only traced, leaving Source unset.
            if (result.Source != null)
            {
                var fs = ds.FileSystems.GetFirst(result.Source.FileSystem);
                if (fs == null)
                {
                    string fsName = result.Source.FileSystem;
                    int idx = fsName.IndexOf('(');

                    if (idx >= 0)
                    {
                        fsName = fsName.Substring(0, idx) + " " + fsName.Substring(idx);
                        result.Source.FileSystem = fsName;
                        fs = ds.FileSystems.GetFirst(result.Source.FileSystem);
                        if (fs != null)
                        {
                            LoggerService.WriteInfo("Fixed fileystem name to: " + fsName);
                        }
                    }
                }
                if (fs != null)
                {
                    // Only File sources are resolved: the saved path is globbed and the match at
                    // the saved Index is taken. Example: 3 matches with Index 2 → the third; with
                    // Index 3 → Source stays unset.
                    if (result.Source.Type == SearchResultSourceTypeEnum.File)
                    {
                        var list = fs.Glob(result.Source.Path).ToArray();
                        if (list.Length > result.Source.Index)
                        {
                            resultsItem.Source = list[result.Source.Index];
                        }
                    }
                }
                else
                {
                    TraceService.Trace(TraceLevel.Warning, String.Format("Missing FileSystem: {0}", result.Source.FileSystem));
                }
            }

            return resultsItem;
        }

        /// <summary>
        /// Runs when the default work item unloads. A recovery thread that is still running is
        /// aborted, and any exception from that is traced and logged instead of propagating during
        /// shutdown.
        /// </summary>
        private static void OnApplicationClosed(object sender, EventArgs e)
        {
            try
            {
                // Kill the recovery thread if it's still working
                if (_thread != null && _thread.IsAlive)
                {
                    _thread.Abort();
                }
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, ex.Message);
                ServiceLog.Error(ex);
            }
        }
    }
}
