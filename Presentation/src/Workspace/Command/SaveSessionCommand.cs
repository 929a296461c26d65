/*
 * Builds a snapshot of a project and writes it to a session file: its open views, hex searches,
 * report list, exclusions, favorites, sortings, entity bookmarks, watch lists, case fields, UTC
 * offset and dump hashes. Run saves the active project through the public SaveSession, which picks
 * a default name and folder and shows a save dialog. The private overload then builds the session
 * with CreateSession, writes it through SessionManager and clears the project's dirty mark.
 * CreateSession reads the project's document views twice: once for hex displays and their search
 * panes, and once to match each tab to a project tree node by title. Excluded and favorite entries
 * are stored by their position in a collection, not by reference. PrepareProjectSearches builds
 * sessions for projects that have a file path, without writing them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Data.Core;
using Data.Files;
using Data.Memory;
using Data.Models;
using Data.Reporting;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Tree;
using Logic.Services.Media;
using Logic.Services.Project;
using Logic.Services.Reports;
using Logic.Sessions;
using Presentation.Core;
using Presentation.DataDisplay;
using Presentation.DataDisplay.Hex;
using Presentation.DataDisplay.Hex.ResultsOutput;
using Presentation.DataDisplay.Hex.Search;
using Presentation.DataDisplay.Hex.Search.Data;
using Presentation.DataDisplay.Hex.Search.Regex;
using Presentation.DataDisplay.Hex.Search.String;
using Presentation.DataDisplay.WPFTables;
using Presentation.Services.Document;
using Presentation.Services.ProjectTree;
using Presentation.ViewModels.Tree;
using Services.Configuration;
using Services.Helpers;

namespace Presentation.Workspace.Command
{
    /// <summary>
    /// This command saves a session of the active project
    /// The session will include the open views, misc. settings, and report info
    /// </summary>
    public class SaveSessionCommand : ICommand
    {
        /// <summary>
        ///  # Saves a session of the project
        ///  # The session will include the open tabs, misc. settings, and report info
        ///  # The session will be saved to a file with the same name
        ///  # that was used to open the project/will ask for a new file name.
        /// </summary>
        /// <param name="projectState">The project state.</param>
        public static void SaveSession(ProjectState projectState)
        {
            // A project whose Device is exactly "REPORT" always takes its file name from the
            // project Name, even when it has a FilePath.
            bool isReport = projectState.Device == "REPORT";
            // Example: FilePath C:\cases\dump.bin on a non-report project gives "dump". A report
            // project, or one with no FilePath, gets the project Name passed through
            // PathHelper.GetSafeFileName.
            string name = isReport || string.IsNullOrEmpty(projectState.FilePath)
                          ? PathHelper.GetSafeFileName(projectState.Name)
                          : Path.GetFileNameWithoutExtension(projectState.FilePath);
            // Without a FilePath, the folder comes from the image whose FileFullName sorts first.
            // First needs at least one image in the data store and throws if there is none.
            string directoryName = string.IsNullOrEmpty(projectState.FilePath)
                                           ? Path.GetDirectoryName(projectState.DataStore.Images.OrderBy(c => c.FileFullName).First().File)
                                           : Path.GetDirectoryName(projectState.FilePath);
            // If either the name or the folder is empty, no dialog is shown and nothing is saved.
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(directoryName))
            {
                // Save session to project to file with same name:
                string fileNameWithoutExtensionTarget = Path.Combine(directoryName, name + ".pas");

                // The dialog starts in the project's folder and proposes the name plus ".pas". For
                // example, "dump" becomes "dump.pas".
                var fileDialog = new SaveFileDialog
                {
                    Filter = "Physical Analyzer Session Files (*.pas)|*.pas",
                    InitialDirectory = directoryName,
                    FileName = Path.GetFileName(fileNameWithoutExtensionTarget)
                };
                
                // The session is written only when the user confirms with a non-empty file name.
                // Cancelling leaves the project's dirty mark in place.
                if (fileDialog.ShowDialog() == DialogResult.OK && !String.IsNullOrEmpty(fileDialog.FileName))
                {
                    // The chosen path can differ from the proposed one; the private overload
                    // writes to whatever the user picked.
                    SaveSession(projectState, fileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Entry point for the command. It always works on ProjectService.ActiveProject.
        /// </summary>
        public void Run()
        {
            // No null check happens here. The public SaveSession reads Device and FilePath from
            // the project straight away.
            SaveSession(ProjectService.ActiveProject);
        }

        /// <summary>
        ///  # Saves a session of the project
        ///  # The session will include the open tabs, misc. settings, and report info.
        /// </summary>
        /// <param name="projectState">The project state.</param>
        /// <param name="targetPath">The target path to store the session.</param>
        private static void SaveSession(ProjectState projectState, string targetPath)
        {
            // The session is built first, then written, and only then is the project removed from
            // the dirty list. If building or writing throws, the project stays marked dirty.
            Session session = CreateSession(projectState);
            SessionManager.SaveSession(targetPath, session);
            SessionService.RemoveDirtyProject(projectState);
        }

        /// <summary>
        /// Resolved once from ServiceManager when the class is first used. It is shared by every
        /// tree lookup in GetViewContents.
        /// </summary>
        private static readonly ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();

        /// <summary>
        /// Collects every part of a Session for one project. Hex views and their search panes are
        /// gathered here; the other parts come from the helper methods below, in the order the
        /// Session constructor expects.
        /// </summary>
        private static Session CreateSession(ProjectState activeProject)
        {
            // One entry per open hex display, in the order DocumentService returns the project's
            // views.
            var hexSearchList = new List<SessionHexSearch>();
            IEnumerable<IViewContent> viewList = DocumentService.GetProjectViews(activeProject.Guid);
            // Every project view is cast to DockContainerWorkItem. A view of any other type would
            // make the cast throw.
            foreach (DockContainerWorkItem container in viewList.Cast<DockContainerWorkItem>())
            {
                // Only containers whose first view content is a hex displayer count. Their search
                // result panes sit in the same ViewContents list as the hex view.
                var hexview = container.ViewContents.FirstOrDefault( ) as HexDataDisplayerWorkItem;
                if (hexview == null)
                {
                    continue;
                }

                // The displayed memory range is stored under the container's Guid. The results
                // list starts empty and is filled by the three calls below.
                var sessionHexSearch = new SessionHexSearch
                {
                    Memory = SessionManager.MemoryRange2MemorySession(activeProject.DataStore, (MemoryRange)hexview.HexDataViewController.Data, container.Guid),
                    SearchResults = new List<KeyValuePair<SearchResultTypeEnum, List<SessionSearchResult>>>()
                };

                // Each call adds one entry per search window of that exact type that has results.
                // A hex view with two data searches therefore gets two DataSearch entries.
                AddSearchesOfACertainType<DataSearchViewContent, DataSearchViewContent, DataSearchController>(hexview, sessionHexSearch, SearchResultTypeEnum.DataSearch);
                AddSearchesOfACertainType<RegexSearchViewContent, RegexSearchViewContent, RegexSearchController>(hexview, sessionHexSearch, SearchResultTypeEnum.RegEx);
                AddSearchesOfACertainType<StringSearchViewContent, StringSearchViewContent, StringSearchViewController>(hexview, sessionHexSearch, SearchResultTypeEnum.StringSearch);

                // The entry is added even when it has no search results, so the hex view's memory
                // range is still restored.
                hexSearchList.Add(sessionHexSearch);
            }

            // A deferred LINQ projection over the project's reports. It runs each time the Session
            // enumerates it.
            IEnumerable<SessionReportInfo> reports = activeProject.Reports.Select(r => new SessionReportInfo { Extension = r.Extension, Name = r.Name, Path = r.Path });
            IEnumerable<SessionExcludedInfo> excludedIndexes = GetExcludedIndexes(activeProject);
            IEnumerable<SessionSortingsInfo> sortings = GetSortings(activeProject);
            IEnumerable<SessionEntityBookmark> entityBookrmarks = GetEntityBookrmarks(activeProject);
            IEnumerable<SessionExcludedInfo> favoritesIndexes = GetFavoritesIndexes(activeProject);
            // Works out which tabs to reopen, using the tree node path and category of each tab.
            IEnumerable<SessionViewContent> viewContents = GetViewContents(activeProject);
            // Hashes the file at the project's FilePath at the moment of saving. This lets the
            // file be compared against this hash later.
            var projectHash = GetProjectHash(activeProject);
            // GetWatchLists and GetCaseInformationFields are iterators. Their null checks and
            // loops run only when the Session enumerates them.
            IEnumerable<SessionWatchList> watchLists = GetWatchLists(activeProject);
            IEnumerable<SessionCaseInformationField> caseInfo = GetCaseInformationFields(activeProject);

            //Keep track of utc offset info to restore the session.
            var utcOffset = new SessionUtcZone() { UtcTimeSpan = activeProject.DataStore.UtcTimeOffset.ToString() };

            // The argument order must match the Session constructor's parameter order.
            return new Session(
                SessionManager.HexBookmarks2SessionBookmarks(activeProject),
                hexSearchList,
                reports,
                excludedIndexes,
                sortings,
                entityBookrmarks,
                favoritesIndexes,
                viewContents,
                projectHash,
                watchLists,
                utcOffset,
                caseInfo);
        }

        /// <summary>
        /// Yields one entry per configured case information field, copying its definition: type,
        /// options, default value and flags. A null project yields an empty sequence.
        /// </summary>
        private static IEnumerable<SessionCaseInformationField> GetCaseInformationFields(ProjectState activeProject)
        {
            if (activeProject != null)
            {
                foreach (AdditionalFieldConfiglet aFC in activeProject.CaseInformationFields)
                {
                    var caseInformationField = new SessionCaseInformationField
                    {
                        DefaultValue = aFC.DefaultValue,
                        FieldType = aFC.FieldType,
                        IsList = aFC.IsList,
                        IsSystem = aFC.IsSystem,
                        Name = aFC.Name,
                        Options = aFC.Options,
                        Required = aFC.Required
                    };

                    yield return caseInformationField;
                }
            }
        }

        /// <summary>
        /// Only the Id of each active watch list is kept. A null project yields nothing.
        /// </summary>
        private static IEnumerable<SessionWatchList> GetWatchLists(ProjectState activeProject)
        {
            if (activeProject != null)
            {
                foreach (WatchListData watchList in activeProject.ActiveWatchLists)
                {
                    var sessionWatchList = new SessionWatchList { Id = watchList.WatchListId };

                    yield return sessionWatchList;
                }
            }
        }

        /// <summary>
        /// Gets the path of a specific node by traversing back to it's parent.
        /// </summary>
        /// <param name="node">The node.</param>
        private static string GetNodePath(ITreeNode node)
        {
            // Builds a path from the node upward. It stops at the first node that has a category,
            // or at the root, and that node is not included. Each title ends with a backslash.
            // Example: "Photos" under "Camera" under a Files category node gives "Camera\Photos\".
            // A node that has a category itself gives an empty string.
            StringBuilder path = new StringBuilder("");
            ITreeNode currentNode = node;
            while (currentNode.Parent != null && currentNode.NodeCategory == TreeNodeCategories.None)
            {
                path.Insert(0, string.Format(@"{0}\", currentNode.DataContentTitle));
                currentNode = currentNode.Parent;
            }

            return path.ToString();
        }

        /// <summary>
        /// Gets the category of the top parent node.
        /// </summary>
        /// <param name="node">The node.</param>
        private static TreeNodeCategories GetNodeCategory(ITreeNode node)
        {
            // Climbs with the same stopping rule as GetNodePath. It returns the category of the
            // first node that has one, or the root's category if none of the nodes on the way has
            // one.
            ITreeNode currentNode = node;
            while (currentNode.Parent != null && currentNode.NodeCategory == TreeNodeCategories.None)
            {
                currentNode = currentNode.Parent;
            }

            return currentNode.NodeCategory;
        }

        /// <summary>
        /// Find the ViewContent corresponding to a node in the treeview, and get parameters needed (like tree node path, category etc.) to be able to restore it 
        /// </summary>
        /// <param name="activeProject">the active project state</param>
        /// <returns>a list of sessionviewcontent</returns>
        private static IEnumerable<SessionViewContent> GetViewContents(ProjectState activeProject)
        {
            // Only the active view of each container is recorded. Table views and text views are
            // matched to tree nodes in different ways.
            var viewContents = new List<SessionViewContent>();
            IEnumerable<IViewContent> viewList = DocumentService.GetProjectViews(activeProject.Guid);

            foreach (DockContainerWorkItem container in viewList.Cast<DockContainerWorkItem>())
            {
                // The container title is the key that is matched against tree node titles.
                string nodeTitle = container.Title;
                IViewContent view = container.ActiveViewContent;
                if (view == null)
                    continue;

                // tabpage is data display
                if (view is WPFTableDataDisplayViewContent)
                {
                    var dataTable = (WPFTableDataDisplayViewContent)view;
                    // calculate the model type from the data {list of items}
                    System.Collections.IEnumerator dataIterator = dataTable.TableData.Data.GetEnumerator();
                    // The model type is taken from the first row only. An empty table, or one
                    // whose first row is null, produces no entry.
                    if (dataIterator.MoveNext() && dataIterator.Current != null)
                    {
                        Type modelType = null;

                        // Rows wrapped in a ModelVM are typed by their wrapped Data object, not by
                        // the wrapper.
                        if (typeof(WPFComponents.ModelPresenter.ModelVM).IsAssignableFrom(dataIterator.Current.GetType()))
                        {
                            modelType = ((WPFComponents.ModelPresenter.ModelVM)dataIterator.Current).Data.GetType();
                        }
                        // Check for DataFileItem instead of Node, because sometimes Node is a
                        // descendant of ListChildBase (e.g. if view came from a ListChildItem)
                        else if (typeof(DataFileItem).IsAssignableFrom(dataIterator.Current.GetType()))
                        {
                            // File rows are recorded as Node. That value later sends the lookup to
                            // the Files category.
                            modelType = typeof(Node);
                        }
                        else
                        {
                            modelType = dataIterator.Current.GetType();
                        }

                        // go over the tree of root-nodes and find the node with the same title as the view
                        ITreeNode node = FindNodeByText(_projectTreeService.GetRootNode(activeProject.Guid).Nodes, nodeTitle);
                        if (node != null)
                        {
                            viewContents.Add(new SessionViewContent { NodeTitle = nodeTitle, CategoryName = string.Empty, ModelType = modelType, NodeType = node.GetType(), Path = GetNodePath(node), TreeNodeCategory = GetNodeCategory(node).ToString() });
                            // A direct match under the root has an empty CategoryName, which sets
                            // it apart from the category-based entries below.
                            continue;
                        }
                        else
                        {
                            // find the node by model type OR by category name
                            ITreeNode categoryNode = modelType == typeof(Node)
                                                         ? FindNodeByTag(_projectTreeService.GetNode(activeProject.Guid, TreeNodeCategories.Files, null).Nodes.Cast<DataFileNode>(), ((DataFileItem)dataIterator.Current).Node.Tags.FirstOrDefault())
                                                         : FindNodeByModelType(_projectTreeService.GetNode(activeProject.Guid, TreeNodeCategories.Model, null).Nodes, nodeTitle);

                            // categoryNode is one of two things. For file rows, it is the Files
                            // child whose MediaType equals the first tag of the row's node.
                            // Otherwise, it is the node under the Model category whose title
                            // matches, searched depth-first.
                            if (categoryNode != null)
                            {
                                // check if the view is category node only
                                if (string.Compare(categoryNode.DataContentTitle, nodeTitle) == 0)
                                {
                                    // For file views this holds the tag, so the view can be
                                    // rebuilt for that media type. Model views keep it empty.
                                    string categoryName = string.Empty;
                                    if (modelType == typeof(Node))
                                    {
                                        categoryName = ((DataFileItem)dataIterator.Current).Node.Tags.FirstOrDefault();
                                    }

                                    viewContents.Add(new SessionViewContent { NodeTitle = nodeTitle, CategoryName = categoryName, ModelType = modelType, NodeType = categoryNode.GetType(), Path = GetNodePath(categoryNode), TreeNodeCategory = GetNodeCategory(categoryNode).ToString() });
                                    continue;
                                }
                                else
                                {
                                    // it's not a category node, just get the treenode and add to sessionviewcontent
                                    ITreeNode node2 = FindNodeInHierarchy(categoryNode.Nodes, nodeTitle);
                                    // Exact, case-sensitive title search below the category node.
                                    // If nothing matches, this tab is not saved.
                                    if (node2 != null)
                                    {
                                        // Here CategoryName holds the tab title, not a tag.
                                        viewContents.Add(new SessionViewContent { NodeTitle = nodeTitle, CategoryName = nodeTitle, ModelType = modelType, NodeType = node2.GetType(), Path = GetNodePath(node2), TreeNodeCategory = GetNodeCategory(node2).ToString() });
                                    }
                                }
                            }
                        }
                    }
                }
                else  // tabpage is text data {string collection}
                {
                    // Non-table tabs are found by exact title across every category subtree.
                    string searchValue = nodeTitle;

                    // get the treenode by its title
                    ITreeNode node = FindNodeInHierarchy(_projectTreeService.GetRootNode(activeProject.Guid).GetCategoryNodes(), searchValue);

                    // None marks a tab with no matching tree node. Such a tab is skipped just
                    // below.
                    TreeNodeCategories category = node != null ? GetNodeCategory(node) : TreeNodeCategories.None;

                    // ignore report tabs
                    if (category != TreeNodeCategories.ReportTab && node != null)
                    {
                        // Report tabs are never saved. A null ModelType marks the entry as a text
                        // view, not a table.
                        viewContents.Add(new SessionViewContent { NodeTitle = nodeTitle, CategoryName = searchValue, ModelType = null, NodeType = node.GetType(), Path = GetNodePath(node), TreeNodeCategory = category.ToString() });
                    }
                }
            }

            // Tabs that matched no tree node are simply missing from this list.
            return viewContents;
        }

        /// <summary>
        /// Recursively finds the node with the given title.
        /// </summary>
        private static ITreeNode FindNodeByModelType(IList<ITreeNode> nodes, string title)
        {
            // Matches on DataContentTitle, case-sensitive, depth-first. A node is checked before
            // its children, and its children before its later siblings. The first match wins.
            for (int i = 0; i < nodes.Count; i++)
            {
                if (string.Compare(nodes[i].DataContentTitle, title) == 0)
                {
                    return nodes[i];
                }

                ITreeNode node = FindNodeByModelType(nodes[i].Nodes, title);
                if (node != null)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares each node's MediaType with the tag, case-sensitive. A null tag matches a node
        /// whose MediaType is also null, because string.Compare treats two nulls as equal.
        /// </summary>
        private static ITreeNode FindNodeByTag(IEnumerable<DataFileNode> nodes, string categoryTag)
        {
            foreach (DataFileNode node in nodes)
            {
                if (string.Compare(node.MediaType, categoryTag) == 0)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the given level only, ignoring case. Children are not searched.
        /// </summary>
        private static ITreeNode FindNodeByText(IList<ITreeNode> nodes, string text)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                if (string.Compare(nodes[i].DataContentTitle, text, true) == 0)
                {
                    return nodes[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same depth-first order as FindNodeByModelType. tn is reassigned on every pass, so the
        /// method returns null when no node in the subtree matches.
        /// </summary>
        private static ITreeNode FindNodeInHierarchy(IList<ITreeNode> nodes, string strSearchValue)
        {
            ITreeNode tn = null;
            for (int i = 0; i < nodes.Count; i++)
            {
                tn = string.Compare(nodes[i].DataContentTitle, strSearchValue) == 0
                         ? nodes[i]
                         : FindNodeInHierarchy(nodes[i].Nodes, strSearchValue);
                if (tn != null)
                {
                    // we found the view content
                    break;
                }
            }

            return tn;
        }

        /// <summary>
        /// Get the bookmarks of the model from the active project
        /// </summary>
        /// <returns>List of bookmarks</returns>
        private static IEnumerable<SessionEntityBookmark> GetEntityBookrmarks(ProjectState activeProject)
        {
            // Copies each bookmark field by field. CreationDate must have a value, or .Value
            // throws. LastModifiedDate is copied only when it is set.
            var entityBookrmarks = new List<SessionEntityBookmark>();
            foreach (EntityBookmark entityBookmark in activeProject.EntityBookmarks)
            {
                var sessionEntityBookmark = new SessionEntityBookmark
                {
                    Id = entityBookmark.BookmarkId,
                    Name = entityBookmark.Name,
                    EntityGuid = entityBookmark.Id,
                    EntityTypeName = entityBookmark.EntityTypeName,
                    CreationDate = entityBookmark.CreationDate.Value,
                    Description = entityBookmark.Description
                };

                if (entityBookmark.LastModifiedDate != null)
                    sessionEntityBookmark.LastModifiedDate = entityBookmark.LastModifiedDate.Value;

                entityBookrmarks.Add(sessionEntityBookmark);
            }

            return entityBookrmarks;
        }

        /// <summary>
        /// Returns the id of the first bookmark whose entity has the same Id as the item, or 0 when
        /// the item is null or no bookmark matches. Both the item and each bookmark's Entity are
        /// cast to IIdentifiable.
        /// </summary>
        private static int GetEntityBookmarkId(ProjectState project, object item)
        {
            if (item == null)
            {
                return 0;
            }

            // Example: if the item has Id 7 and bookmarks 3 and 5 both point at entities with Id
            // 7, the result is 3, the first in EntityBookmarks order.
            IEnumerable<int> entityBookmarks = project.EntityBookmarks.Where(e => ((IIdentifiable)item).Id == ((IIdentifiable)e.Entity).Id).Select(i => i.BookmarkId);

            if (entityBookmarks.Count() == 0)
                return 0;
            else
                return entityBookmarks.FirstOrDefault();
        }

        /// <summary>
        /// Returns the node at position objectIndex in the first tagged file collection whose Name
        /// equals the tag. It returns null if there is no such collection, no nodes, or the index
        /// is out of range.
        /// </summary>
        private static object GetDataFileItemByIndexAndTag(int objectIndex, string tag, ProjectState project)
        {
            IEnumerable<ITag> structuredMedia = project.DataStore.TaggedFiles.Where(i => i.Name == tag);
            if (structuredMedia.Count() == 0)
            {
                return null;
            }

            IEnumerable<Node> nodes = structuredMedia.First().Cast<Node>();
            if (nodes.Count() == 0)
            {
                return null;
            }

            // Example: objectIndex 2 picks the third node. A negative index matches nothing, so
            // the result is null.
            IEnumerable<Node> items = nodes.Select((item, index) => new { item, index }).Where(i => i.index == objectIndex).Select(n => n.item);
            if (items.Count() == 0)
            {
                return null;
            }

            return items.FirstOrDefault();
        }

        /// <summary>
        /// Get the removed indexes of the DeviceInfo, models and all files
        /// </summary>
        /// <returns>List of removed indexes</returns>
        private static IEnumerable<SessionExcludedInfo> GetExcludedIndexes(ProjectState activeProject)
        {
            // Exclusions are stored as positions inside each collection, so restoring them needs
            // the same collection order.
            var excludedIndexes = new List<SessionExcludedInfo>();

            // The same ReportService exclusion manager is asked about device info, models and
            // files.
            var manager = ServiceManager.Get<ReportService>().ExclusionManager;

            // Device info entries are checked by their Id. Index is the position within
            // DeviceInfo.
            IEnumerable<SessionExcludedInfo> DeviceInfoRemovedIndexes = activeProject.DataStore.DeviceInfo.Select((item, index) => new { item, index })
                                                                                               .Where(n => manager.IsExcluded(n.item.Id))
                                                                                               .Select(i => new SessionExcludedInfo { Index = i.index, Type = typeof(MetaDataField), ObjectType = typeof(MetaDataField) });
            excludedIndexes.AddRange(DeviceInfoRemovedIndexes);

            foreach (IModelCollection iModelCollection in activeProject.DataStore.Models)
            {
                Type objectType = iModelCollection.ModelType;

                IEnumerable<object> models = iModelCollection.Cast<object>();
                // Empty model collections add nothing.
                if (models.Count() == 0)
                    continue;

                // Models are checked by the object itself, not by an Id. ObjectType records the
                // collection's model type, so each index can be resolved within its own
                // collection.
                IEnumerable<SessionExcludedInfo> currentModelRemovedIndexes = models.Select((item, index) => new { item, index })
                                                                                    .Where(i => manager.IsExcluded(i.item))
                                                                                    .Select(i => new SessionExcludedInfo { Index = i.index, Type = typeof(Model), ObjectType = objectType });

                excludedIndexes.AddRange(currentModelRemovedIndexes);
            }

            foreach (ITag structuredMedia in activeProject.DataStore.TaggedFiles)
            {
                string tag = structuredMedia.Name;

                // Files are checked by item Id. The index counts within each tag's collection, and
                // Tag tells which collection it belongs to.
                IEnumerable<SessionExcludedInfo> currentDataFileRemovedIndexes = structuredMedia.Select((item, index) => new { item, index })
                                                                                                .Where(n => manager.IsExcluded(n.item.Id))
                                                                                                .Select(i => new SessionExcludedInfo { Index = i.index, Type = typeof(Node), ObjectType = typeof(Node), Tag = tag });
                excludedIndexes.AddRange(currentDataFileRemovedIndexes);
            }

            return excludedIndexes;
        }

        /// <summary>
        /// Get the Favorites of the models and all files
        /// </summary>
        /// <returns>List of Favorites indexes</returns>
        private static IEnumerable<SessionExcludedInfo> GetFavoritesIndexes(ProjectState activeProject)
        {
            // Same layout as GetExcludedIndexes, but it asks the favorites manager and skips
            // device info. Each entry also carries the matching entity bookmark id, or 0.
            var excludedIndexes = new List<SessionExcludedInfo>();

            var manager = ServiceManager.Get<ReportService>().EntityFavoritesManager;

            foreach (IModelCollection iModelCollection in activeProject.DataStore.Models)
            {
                Type objectType = iModelCollection.ModelType;

                IEnumerable<object> models = iModelCollection.Cast<object>();
                if (models.Count() == 0)
                    continue;

                IEnumerable<SessionExcludedInfo> currentModelRemovedIndexes = models.Select((item, index) => new { item, index })
                                                                                    .Where(i => manager.IsExcluded(i.item))
                                                                                    .Select(i => new SessionExcludedInfo { Index = i.index, Type = typeof(Model), ObjectType = objectType, EntityBookmarkId = GetEntityBookmarkId(activeProject, i.item) });

                excludedIndexes.AddRange(currentModelRemovedIndexes);
            }

            foreach (ITag structuredMedia in activeProject.DataStore.TaggedFiles)
            {
                string tag = structuredMedia.Name;

                IEnumerable<SessionExcludedInfo> currentDataFileRemovedIndexes = structuredMedia.Select((item, index) => new { item, index })
                                                                                                .Where(n => manager.IsExcluded(n.item.Id))
                                                                                                .Select(i => new SessionExcludedInfo { Index = i.index, Type = typeof(Node), ObjectType = typeof(Node), Tag = tag, EntityBookmarkId = GetEntityBookmarkId(activeProject, GetDataFileItemByIndexAndTag(i.index, tag, activeProject)) });
                excludedIndexes.AddRange(currentDataFileRemovedIndexes);
            }

            return excludedIndexes;
        }

        /// <summary>
        /// Gets the sorteds columns and their directions
        /// </summary>
        /// <param name="activeProject">The active project.</param>
        private static IEnumerable<SessionSortingsInfo> GetSortings(ProjectState activeProject)
        {
            // Sort descriptions are kept per project by SortManager; this method only passes them
            // on.
            return SortManager.GetSessionSortDescripions(activeProject.Guid);
        }

        /// <summary>
        /// Returns a dictionary of project states and sessions to be saved for these states
        /// </summary>
        public static Dictionary<ProjectState, Session> PrepareProjectSearches()
        {
            // Builds a session for each project that has a FilePath, keyed by its ProjectState.
            // Nothing is written here, and no dirty marks change.
            return ProjectService.Projects.Where(projectState => !String.IsNullOrEmpty(projectState.FilePath)).ToDictionary(projectState => projectState, CreateSession);
        }

        private static void AddSearchesOfACertainType<T, TContent, TController>(HexDataDisplayerWorkItem hexView, SessionHexSearch sessionHexSearch, SearchResultTypeEnum typeEnum)
                                                                            where T : HexResultsOutputViewContent<TContent, TController> where TContent : HexResultsOutputViewContent<TContent, TController>
            where TController : HexResultsOutputController<TController, TContent>
        {
            // The match is on the exact type, so subclasses of T are not picked up.
            IEnumerable<T> searchWindows = hexView.ViewContents.Where(v => v.GetType() == typeof(T)).Cast<T>();
            foreach (T windowSearch in searchWindows)
            {
                List<SessionSearchResult> searchResults;
                // A search window that yields no results adds nothing.
                if (TryGetSearchResults(windowSearch, out searchResults))
                {
                    sessionHexSearch.SearchResults.Add(new KeyValuePair<SearchResultTypeEnum, List<SessionSearchResult>>(typeEnum, searchResults));
                }
            }
        }

        /// <summary>
        /// Turns every row of a results pane into a SessionSearchResult. Returns true only when at
        /// least one row was captured.
        /// </summary>
        private static bool TryGetSearchResults<TContent, TController>(HexResultsOutputViewContent<TContent, TController> windowSearch, out List<SessionSearchResult> sessionHexSearch)
                                                                        where TContent : HexResultsOutputViewContent<TContent, TController> where TController : HexResultsOutputController<TController, TContent>
        {
            sessionHexSearch = new List<SessionSearchResult>();
            // The pane's Control is cast to ResultsList. A null control leaves the list empty, and
            // the method returns false.
            var searchList = (ResultsList)windowSearch.Control;
            if (searchList != null)
            {
                for (int i = 0; i < searchList.Items.Count; i++)
                {
                    // Rows whose ResultsItem is null are skipped.
                    ResultsItem item = ((ResultsListItem)searchList.Items[i]).ResultsItem;
                    if (item != null)
                    {
                        // Every non-null ResultsItem is cast to SearchResultsItem to read its file
                        // parts and its additional before/after values.
                        var hexResult = (SearchResultsItem)item;
                        ResultsFilePartCollection fileParts = hexResult.FileParts;
                        SessionSearchResult sessionSearchResult = new SessionSearchResult
                                                                      {
                                                                          BgColor = item.HighlightBgColor,
                                                                          TextColor = item.HighlightTextColor,
                                                                          HighLightLevel = item.HighlightLevel,
                                                                          Comment = fileParts != null ? fileParts.ToString() : string.Empty,
                                                                          Length = item.Length,
                                                                          Offset = item.Offset,
                                                                          Value = item.Value,
                                                                          ValueType = item.ValueType,
                                                                          AdditionalBefore = hexResult.AdditionalBefore,
                                                                          AdditionalAfter = hexResult.AdditionalAfter
                                                                      };

                        //If the source of the search is node in file system, store the node's physical index.
                        if (hexResult.Source != null && hexResult.Source is Node)
                        {
                            var node = hexResult.Source as Node;
                            FileSystem fileSystem = node.FileSystem;
                            // Stores the node's position among all nodes that Glob returns for its
                            // own absolute path. This tells apart several nodes with the same
                            // path. Example: the second of two such nodes gets 1; a node missing
                            // from the list gets -1.
                            int index = fileSystem.Glob(node.AbsolutePath).ToList().IndexOf(node);
                            sessionSearchResult.Source = new SessionSearchResultSource() { Type = SearchResultSourceTypeEnum.FileSystem, FileSystem = fileSystem.Name, Path = node.AbsolutePath, Index = index };
                        }

                        sessionHexSearch.Add(sessionSearchResult);
                    }
                }
            }

            // Rows were added only for non-null items, so an empty pane, or one whose rows have no
            // items, gives false.
            return sessionHexSearch.Any();
        }

        /// <summary>
        /// Returns md5 and sha256 of the project dump
        /// </summary>
        public static SessionProjectHash GetProjectHash(ProjectState project)
        {
            // Both digests are computed by passing the algorithm object to
            // SessionManager.GetDumpHash for the project's FilePath. The results are returned as
            // strings.
            MD5 md5 = MD5.Create();
            SHA256 sha256 = SHA256.Create();

            string md5String = SessionManager.GetDumpHash(project.FilePath, md5);
            string sha256String = SessionManager.GetDumpHash(project.FilePath, sha256);

            var projectHash = new SessionProjectHash()
            {
                MD5 = md5String,
                SHA256 = sha256String
            };

            return projectHash;
        }
    }
}
