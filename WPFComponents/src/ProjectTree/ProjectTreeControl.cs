/*
 * Builds the project tree view: a docked tree with 20-pixel rows, node tooltips and selection that
 * stays visible without focus, plus a 32-bit image list of node icons. Expansion is routed through
 * nodes that implement INotifiedNode, which may veto it, and native double-click handling is
 * swallowed so double-clicking a row does nothing by default. The image list is also exposed
 * through a static property, so code without a reference to the control can reach the icons. The
 * constructor fills a map of every ProjectNodeType value alongside the icons.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Resources = WPFComponents.Properties.Resources;

namespace WPFComponents.ProjectTree {
    internal class ProjectTreeControl : Components.FastTreeView.FastTreeViewControl {
        /// <summary>
        /// Win32 message code sent to the tree window when the left mouse button is double-clicked.
        /// </summary>
        private const int WM_LBUTTONDBLCLK = 0x203;

        public ProjectTreeControl() {
            #region [.embedded images.]

            this.Dock = DockStyle.Fill;
            this.ItemHeight = 20;
            // Keeps the selected node highlighted when focus moves elsewhere, so the current item
            // stays visible while another pane is active.
            this.HideSelection = false;
            this.ShowNodeToolTips = true;
            ImageMap = new ProjectImageMap();
            // Enum.GetValues returns the values sorted by their underlying numbers, so the map
            // holds every node type in that order.
            ImageMap.AddRange(Enum.GetValues(typeof(ProjectNodeType)).Cast<ProjectNodeType>());
            // Assigning the static IconImageList here means each new control replaces the list
            // seen by all callers of that property with its own.
            this.ImageList = IconImageList = new ImageList {ColorDepth = ColorDepth.Depth32Bit};
            // Icons get indices in the order they are added, starting at 0 for this one; inserting
            // or reordering any line shifts the index of every icon after it. A resource added
            // more than once gets a separate index each time.
            this.ImageList.Images.Add(Resources.ProjectRoot);
            this.ImageList.Images.Add(Resources.Images);
            this.ImageList.Images.Add(Resources.Image);
            this.ImageList.Images.Add(Resources.FileSystems);
            this.ImageList.Images.Add(Resources.Disk);
            this.ImageList.Images.Add(Resources.File);
            this.ImageList.Images.Add(Resources.FileEmpty);
            this.ImageList.Images.Add(Resources.FileDeleted);
            this.ImageList.Images.Add(Resources.FileDeletedEmpty);
            this.ImageList.Images.Add(Resources.EmbeddingFile);
            this.ImageList.Images.Add(Resources.EmbeddingFileDeleted);
            this.ImageList.Images.Add(Resources.EmbeddedFile);
            this.ImageList.Images.Add(Resources.EmbeddedFileDeleted);
            this.ImageList.Images.Add(Resources.Folder);
            this.ImageList.Images.Add(Resources.FolderDeleted);
            this.ImageList.Images.Add(Resources.MemoryRanges);
            this.ImageList.Images.Add(Resources.MemoryRange);
            this.ImageList.Images.Add(Resources.TagCollection);
            this.ImageList.Images.Add(Resources.TagGroup);
            this.ImageList.Images.Add(Resources.FileLink);
            this.ImageList.Images.Add(Resources.FileEmptyLink);
            this.ImageList.Images.Add(Resources.FileDeletedLink);
            this.ImageList.Images.Add(Resources.FileDeletedEmptyLink);
            this.ImageList.Images.Add(Resources.FolderLink);
            this.ImageList.Images.Add(Resources.FolderDeletedLink);
            //Logical Data
            this.ImageList.Images.Add(Resources.Models);
            this.ImageList.Images.Add(Resources.SMS);
            this.ImageList.Images.Add(Resources.Phonebook);
            this.ImageList.Images.Add(Resources.CallLog);
            this.ImageList.Images.Add(Resources.Email);
            this.ImageList.Images.Add(Resources.GenericModel);
            this.ImageList.Images.Add(Resources.ModelsCalendar);
            this.ImageList.Images.Add(Resources.ModelLocation);
            this.ImageList.Images.Add(Resources.ModelJourney);
            this.ImageList.Images.Add(Resources.ModelInstantMessage);
            this.ImageList.Images.Add(Resources.ModelCoordinate);
            this.ImageList.Images.Add(Resources.DataFiles);
            this.ImageList.Images.Add(Resources.Picture);
            this.ImageList.Images.Add(Resources.Video);
            this.ImageList.Images.Add(Resources.Audio);
            this.ImageList.Images.Add(Resources.Text);
            this.ImageList.Images.Add(Resources.Database);
            this.ImageList.Images.Add(Resources.plist16);
            this.ImageList.Images.Add(Resources.Applications);
            this.ImageList.Images.Add(Resources.DeviceInfo);
            this.ImageList.Images.Add(Resources.ExtractionSummary);
            this.ImageList.Images.Add(Resources.ReportCollection);
            this.ImageList.Images.Add(Resources.Report);
            this.ImageList.Images.Add(Resources.ReportPdf);
            this.ImageList.Images.Add(Resources.ReportXls);
            this.ImageList.Images.Add(Resources.Bookmark);
            this.ImageList.Images.Add(Resources.MMS);
            this.ImageList.Images.Add(Resources.logentry_16);
            this.ImageList.Images.Add(Resources.BluetoothDevice);
            this.ImageList.Images.Add(Resources.Note);
            this.ImageList.Images.Add(Resources.Chat);
            this.ImageList.Images.Add(Resources.VisitedPages);
            this.ImageList.Images.Add(Resources.Cookies);
            this.ImageList.Images.Add(Resources.LinkUnknown);
            this.ImageList.Images.Add(Resources.application_usage_16);
            this.ImageList.Images.Add(Resources.dictionary_word_16);
            this.ImageList.Images.Add(Resources.password_16);
            this.ImageList.Images.Add(Resources.sim_info_16);
            this.ImageList.Images.Add(Resources.voicemail_16);
            this.ImageList.Images.Add(Resources.wireless_network_16);
            this.ImageList.Images.Add(Resources.installedapp16);
            this.ImageList.Images.Add(Resources.useraccount16);
            this.ImageList.Images.Add(Resources.entityBookmark_16);
            this.ImageList.Images.Add(Resources.ipconnections_16);
            //WatchList
            this.ImageList.Images.Add(Resources.watchlist);
            this.ImageList.Images.Add(Resources.watchlists);
            //Timeline/map
            this.ImageList.Images.Add(Resources.TimeLine);
            this.ImageList.Images.Add(Resources.Map16);
            this.ImageList.Images.Add(Resources.Carving);
            this.ImageList.Images.Add(Resources.CarvedString);
            this.ImageList.Images.Add(Resources.CarvedImage);
            this.ImageList.Images.Add(Resources.virus);
            this.ImageList.Images.Add(Resources.virusinfected);
            this.ImageList.Images.Add(Resources.infected);
            this.ImageList.Images.Add(Resources.SearchedItem);
            this.ImageList.Images.Add(Resources.SharedFileIcon);           
            // The same resource can sit at several indices, and each index is addressed on its
            // own.
            this.ImageList.Images.Add(Resources.Map16);
            this.ImageList.Images.Add(Resources.analytics);            
            this.ImageList.Images.Add(Resources.activityAnalytics);            
            this.ImageList.Images.Add(Resources.CallLog);
            this.ImageList.Images.Add(Resources.Email);
            this.ImageList.Images.Add(Resources.Chat);
            this.ImageList.Images.Add(Resources.skype);
            this.ImageList.Images.Add(Resources.Chat);
            this.ImageList.Images.Add(Resources.Email);
            this.ImageList.Images.Add(Resources.Earth16);
            #endregion
        }

        /// <summary>
        /// A node that implements INotifiedNode decides whether expansion goes ahead: a true result
        /// from OnExpand sets Cancel. The base call still runs afterwards, so BeforeExpand
        /// subscribers see the cancel flag the node chose. Nodes without the interface always
        /// expand.
        /// </summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e) {
            var node = e.Node as INotifiedNode;
            if (node != null)
                e.Cancel = node.OnExpand();
            base.OnBeforeExpand(e);
        }	

        /// <summary>
        /// Static and shared by every instance; it holds the list from the most recently
        /// constructed control.
        /// </summary>
        public static ImageList IconImageList { get; private set; }
        protected ProjectImageMap ImageMap { get; private set; }

        /// <summary>
        /// Returning before the default window procedure stops the native tree from acting on a
        /// left double-click, such as toggling a node's expansion. All other messages take the
        /// normal path.
        /// </summary>
        protected override void DefWndProc(ref Message m) {
            if (m.Msg == WM_LBUTTONDBLCLK) //ignore double clicks
                return;
            base.DefWndProc(ref m);
        }

        /// <summary>
        /// A plain list of node types with no behaviour beyond List; it is filled once in the
        /// constructor.
        /// </summary>
        protected class ProjectImageMap : System.Collections.Generic.List<ProjectNodeType> {
            public ProjectImageMap() {
            }
        }
    }
}
