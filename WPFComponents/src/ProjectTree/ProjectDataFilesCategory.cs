/*
 * A tree node for one media category, whose caption is its localized media type plus the number of
 * file nodes it holds. The caption is built at construction and again in RefreshCaption. Each
 * time, the thread's UI culture is first set to the application's chosen culture. GetNode turns
 * the category into a folder Node whose children are the Node objects of its file nodes.
 */
using WPFComponents.DataControllers;
using Data.Core;
using Data.Files;
using Utils.Collections;
using Data.Tags;
using Infrastructure;
using Services.UILocalization;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Common.Resources;

namespace WPFComponents.ProjectTree
{
    internal class ProjectDataFilesCategory : ProjectFileNode
    {
        #region Constructor

        public ProjectDataFilesCategory(ProjectNodeType type)
            : base(type, string.Empty)
        {
            // The thread's UI culture is set first so resource lookups inside FormatNodeName use
            // the application's language. The change stays on the thread after the constructor
            // returns.
            Thread.CurrentThread.CurrentUICulture = UILocalizationService.CurrentCultureInfo;
            Text = FormatNodeName();
        }

        #endregion

        #region Public

        /// <summary>
        /// Accepts only the eight listed names and returns each one unchanged. Any other value,
        /// including null, reaches the default branch and throws ArgumentException.
        /// </summary>
        public static string GetMediaTagFromType(string type)
        {
            switch (type)
            {
                case "Image":
                    return "Image";
                case "Video":
                    return "Video";
                case "Audio":
                    return "Audio";
                case "Text":
                    return "Text";
                case "Database":
                    return "Database";
                case "Configuration":
                    return "Configuration";
                case "Application":
                    return "Application";
                case "Document":
                    return "Document";
                default:
                    throw new ArgumentException();
            }
        }

        #endregion

        #region Protected

        protected override void RefreshCaption()
        {
            Thread.CurrentThread.CurrentUICulture = UILocalizationService.CurrentCultureInfo;
            Text = FormatNodeName();
        }

        protected override void ModifyContextMenu(ContextMenu contextMenu)
        {
            if (FileNodes.Count > 0)
            {
                contextMenu.MenuItems.Add(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"), DumpDataFiles);
            }
        }

        private void DumpDataFiles(object sender, EventArgs e)
        {
        }

        #endregion

        #region Private

        private string FormatNodeName()
        {
            // Example: with LocalizedMediaType "Images" and 3 file nodes the caption is "Images
            // (3)"; with no file nodes it is just "Images".
            return string.Format("{0}{1}", LocalizedMediaType,
                FileNodes.Count > 0 ? string.Format(" ({0})", FileNodes.Count) : "");
        }

        #endregion

        #region Internal

        internal Node GetNode()
        {
            var root = new Node(LocalizedMediaType, NodeType.Folder);

            ProjectFileSystemNode item;
            foreach (var backNode in FileNodes)
            {
                // Each wrapper's Node is the same backNode object, so the folder holds the
                // existing nodes, not copies. Building a wrapper also attaches its PropertyChanged
                // handlers to that node.
                item = new ProjectFileSystemNode(backNode);
                root.Children.Add(item.Node);
            }
            return root;
        }

        #endregion
    }
}
