/*
 * Builds the tree node that groups project data files into seven media categories. The constructor
 * creates one ProjectDataFilesCategory for each kind and adds them as children in sorted order. It
 * indexes them by MediaType, subscribes to tag actions and project closing, then expands itself.
 * The context menu gets a dump entry only when some category has child tree nodes. The dump
 * handler gathers the Node tree of each non-empty category under one folder root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WPFComponents.DataControllers;
using Data.Files;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Logic.Services.Project;
using Microsoft.Practices.Prism.Events;
using Common.Resources;
using Services;
using Services.UILocalization;
using Data.Tags;
using System.Windows.Forms;

namespace WPFComponents.ProjectTree
{
    internal class ProjectDataFiles : ProjectNode
    {
        /// <summary>
        /// Maps each category's MediaType to its node and is filled once in the constructor.
        /// Dictionary.Add throws on a null or repeated key, so every category must report a
        /// distinct, non-null MediaType.
        /// </summary>
        private Dictionary<string, ProjectDataFilesCategory> _categories;
        private readonly IEventAggregator _eventAggregator;

        public ProjectDataFiles()
            : base(ProjectNodeType.DataFiles, ResourceService.GetString("GlobalDataFiles"))
        {
            // The aggregator comes from the global service manager. Construction fails with an
            // exception if it is not registered, before any child node is created.
            _eventAggregator = Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<IEventAggregator>();
            if (_eventAggregator == null)
                throw new Exception("IEventAggregator is missing");

            var nodeImages = new ProjectDataFilesCategory(ProjectNodeType.DataImages);
            var nodeVideos = new ProjectDataFilesCategory(ProjectNodeType.DataVideos);
            var nodeAudio = new ProjectDataFilesCategory(ProjectNodeType.DataAudio);
            var nodeText = new ProjectDataFilesCategory(ProjectNodeType.DataText);
            var nodeDataBase = new ProjectDataFilesCategory(ProjectNodeType.DataBase);
            var nodeConfiguration = new ProjectDataFilesCategory(ProjectNodeType.Configuration);
            var nodeApplications = new ProjectDataFilesCategory(ProjectNodeType.Applications);

            var sortedNodes = new List<TreeNode>(
                new[] { nodeImages, nodeVideos, nodeAudio, nodeText, nodeDataBase, nodeConfiguration, nodeApplications });
            // List.Sort uses the nodes' own comparison, so the categories appear in that order,
            // not in the order they are declared above.
            sortedNodes.Sort();
            Nodes.AddRange(sortedNodes.ToArray());

            _categories = new Dictionary<string, ProjectDataFilesCategory>();
            _categories.Add(nodeImages.MediaType, nodeImages);
            _categories.Add(nodeVideos.MediaType, nodeVideos);
            _categories.Add(nodeAudio.MediaType, nodeAudio);
            _categories.Add(nodeText.MediaType, nodeText);
            _categories.Add(nodeDataBase.MediaType, nodeDataBase);
            _categories.Add(nodeConfiguration.MediaType, nodeConfiguration);
            _categories.Add(nodeApplications.MediaType, nodeApplications);

            _eventAggregator.GetEvent<TagActionEvent>().Subscribe(OnTagAction);
            ProjectService.ProjectClosing += OnProjectClosing;
            // Expanding here shows the seven categories as soon as the node is in the tree.
            Expand();
        }

        private void OnProjectClosing(object sender, ProjectEventArgs e)
        {

        }

        private void OnTagAction(TagActionEventArgs eventArgs)
        {
        }

        private static void HandleTagAction(ProjectDataFilesCategory parent, Node node, TagAction action)
        {
        }

        protected override void ModifyContextMenu(ContextMenu contextMenu)
        {
            bool enabled = false;
            // Every child is a ProjectDataFilesCategory, because only those were added in the
            // constructor. The loop stops at the first category with tree children, since one is
            // enough to enable the entry.
            foreach (ProjectDataFilesCategory child in Nodes)
            {
                if (child.Nodes.Count > 0)
                {
                    enabled = true;
                    break;
                }
            }

            if (enabled)
            {
                contextMenu.MenuItems.Add(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"), DumpDataFiles);
            }
        }

        private void DumpDataFiles(object sender, EventArgs e)
        {
            var root = new Data.Files.Node(ResourceService.GetString("GlobalDataFiles"), NodeType.Folder);

            // Categories without child tree nodes are skipped, so the folder holds only media
            // kinds that have content. GetNode supplies each category's subtree.
            foreach (ProjectDataFilesCategory backNode in Nodes)
            {
                if (backNode == null || backNode.Nodes.Count <= 0)
                    continue;
                root.Children.Add(backNode.GetNode());
            }
        }
    }
}
