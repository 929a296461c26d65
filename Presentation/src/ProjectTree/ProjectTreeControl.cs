/*
 * Sets up a Windows Forms tree control for the project tree. It fills its parent, shows node
 * tooltips, keeps the selection visible and loads a fixed, ordered set of icons into its image
 * list. Nodes that implement INotifiedNode are asked before they expand and can cancel the
 * expansion. Window messages with one code are dropped before default processing. A list of every
 * ProjectNodeType value is kept next to the icons.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Data.Files;
using Data.Models;
using Data.Store;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Utils.Collections;
using Components.FastTreeView;

namespace Presentation.ProjectTree
{
    class ProjectTreeControl : FastTreeViewControl
    {
        public ProjectTreeControl()
        {
            // IconImageList is static, so each new instance replaces the list that all instances
            // of this control share.
            IconImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            Dock = DockStyle.Fill;
            IconImageList = new ImageList();
            ItemHeight = 20;
            // With HideSelection off, the selected node stays highlighted while the control does
            // not have focus.
            HideSelection = false;

            ShowNodeToolTips = true;
            ImageMap = new ProjectImageMap();

            // Enum.GetValues returns the values sorted by their underlying numbers. The map
            // therefore holds each ProjectNodeType once in that order, and IndexOf finds a type's
            // position.
            ImageMap.AddRange(System.Enum.GetValues(typeof(ProjectNodeType)).Cast<ProjectNodeType>());
            // 32-bit colour depth keeps the icons' alpha channel. Each Images.Add takes the next
            // index, starting at 0, so the order of the calls below fixes every icon's index, and
            // inserting or moving one shifts all later indexes.
            ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            ImageList.Images.Add(Resources.ProjectRoot);
            ImageList.Images.Add(Resources.Images);
            ImageList.Images.Add(Resources.Image);
            ImageList.Images.Add(Resources.FileSystems);
            ImageList.Images.Add(Resources.Disk);
            ImageList.Images.Add(Resources.File);
            ImageList.Images.Add(Resources.FileEmpty);
            ImageList.Images.Add(Resources.FileDeleted);
            ImageList.Images.Add(Resources.FileDeletedEmpty);
            ImageList.Images.Add(Resources.EmbeddingFile);
            ImageList.Images.Add(Resources.EmbeddingFileDeleted);
            ImageList.Images.Add(Resources.EmbeddedFile);
            ImageList.Images.Add(Resources.EmbeddedFileDeleted);
            ImageList.Images.Add(Resources.Folder);
            ImageList.Images.Add(Resources.FolderDeleted);
            ImageList.Images.Add(Resources.MemoryRanges);
            ImageList.Images.Add(Resources.MemoryRange);
            ImageList.Images.Add(Resources.TagCollection);
            ImageList.Images.Add(Resources.TagGroup);
            ImageList.Images.Add(Resources.FileLink);
            ImageList.Images.Add(Resources.FileEmptyLink);
            ImageList.Images.Add(Resources.FileDeletedLink);
            ImageList.Images.Add(Resources.FileDeletedEmptyLink);
            ImageList.Images.Add(Resources.FolderLink);
            ImageList.Images.Add(Resources.FolderDeletedLink);
            ImageList.Images.Add(Resources.Models);
            ImageList.Images.Add(Resources.SMS); //SMSModel
            ImageList.Images.Add(Resources.Phonebook); //Phonebook
            ImageList.Images.Add(Resources.CallLog); //Calllog
            ImageList.Images.Add(Resources.Email); //EMAIL
            ImageList.Images.Add(Resources.GenericModel);
            ImageList.Images.Add(Resources.ModelsCalendar);
            ImageList.Images.Add(Resources.ModelLocation);
            ImageList.Images.Add(Resources.ModelJourney);
            ImageList.Images.Add(Resources.ModelInstantMessage);
            ImageList.Images.Add(Resources.ModelCoordinate);
            ImageList.Images.Add(Resources.DataFiles);
            ImageList.Images.Add(Resources.Picture);
            ImageList.Images.Add(Resources.Video);
            ImageList.Images.Add(Resources.Audio);
            ImageList.Images.Add(Resources.Text);
            ImageList.Images.Add(Resources.Database);
            ImageList.Images.Add(Resources.plist16);
            ImageList.Images.Add(Resources.Applications);
            ImageList.Images.Add(Resources.DeviceInfo);
            ImageList.Images.Add(Resources.ExtractionSummary);
            ImageList.Images.Add(Resources.ReportCollection);
            ImageList.Images.Add(Resources.Report);
            ImageList.Images.Add(Resources.ReportPdf);
            ImageList.Images.Add(Resources.ReportXls);
            ImageList.Images.Add(Resources.Bookmark);
            ImageList.Images.Add(Resources.MMS); //MMSModel
            ImageList.Images.Add(Resources.logentry_16); //LogEntry
            ImageList.Images.Add(Resources.BluetoothDevice); //BluetoothDevice
            ImageList.Images.Add(Resources.Note); //Note
            ImageList.Images.Add(Resources.Chat); //Chat
            ImageList.Images.Add(Resources.VisitedPages); //VisitedPage
            ImageList.Images.Add(Resources.Cookies); //Cookie
            ImageList.Images.Add(Resources.LinkUnknown);
            ImageList.Images.Add(Resources.application_usage_16); //installed app
            ImageList.Images.Add(Resources.dictionary_word_16); //Dictionary Word
            ImageList.Images.Add(Resources.password_16); //Password
            ImageList.Images.Add(Resources.sim_info_16); //SimInfoModel
            ImageList.Images.Add(Resources.voicemail_16); //VoicemailModel
            ImageList.Images.Add(Resources.wireless_network_16); //WirelessNetworkModel
            ImageList.Images.Add(Resources.installedapp16); //InstalledApplication
            ImageList.Images.Add(Resources.useraccount16); //UserAccount
            ImageList.Images.Add(Resources.entityBookmark_16); //WebBookmark
            ImageList.Images.Add(Resources.ipconnections_16); //IPConnection
            ImageList.Images.Add(Resources.watchlist);
            ImageList.Images.Add(Resources.watchlists);
            ImageList.Images.Add(Resources.TimeLine);
            ImageList.Images.Add(Resources.Map16);

            ImageList.Images.Add(Resources.Carving);
            ImageList.Images.Add(Resources.CarvedString);
            ImageList.Images.Add(Resources.CarvedImage);

            ImageList.Images.Add(Resources.virus);
            ImageList.Images.Add(Resources.virusinfected);
            ImageList.Images.Add(Resources.infected);
            ImageList.Images.Add(Resources.SearchedItem);
            ImageList.Images.Add(Resources.SharedFileIcon);
            // Map16 is added a second time here. A repeated image still takes its own new index,
            // as do the repeated CallLog, Email and Chat images below.
            ImageList.Images.Add(Resources.Map16);
            ImageList.Images.Add(Resources.analytics);
            ImageList.Images.Add(Resources.activityAnalytics);

            ImageList.Images.Add(Resources.CallLog); //CallModel
            ImageList.Images.Add(Resources.Email); //EmailModel
            ImageList.Images.Add(Resources.Chat); //SingleChat
            ImageList.Images.Add(Resources.skype); //GroupChatModel
            ImageList.Images.Add(Resources.Chat); //IMModel
            ImageList.Images.Add(Resources.Email); //WindowsLiveMessengerMail

            // Earth16 is added last, so it takes the highest index in the list.
            ImageList.Images.Add(Resources.Earth16);
        }

        /// <summary>
        /// Lets a node that implements INotifiedNode decide whether it may expand: a true result
        /// from OnExpand cancels the expansion. Nodes of other types expand without this check.
        /// </summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            var node = e.Node as INotifiedNode;
            if (node!=null)
            {
                e.Cancel = node.OnExpand();
            }
            // The base call comes after the node's decision, so it already sees the Cancel value
            // that OnExpand set.
            base.OnBeforeExpand(e);
        }
        
        /// <summary>
        /// Static with a private setter: only this class's constructor assigns it, and all
        /// instances share the value.
        /// </summary>
        public static ImageList IconImageList { get; private set; }
    
        /// <summary>
        /// Filled once in the constructor with every ProjectNodeType value.
        /// </summary>
        protected ProjectImageMap ImageMap { get; private set; }

        /// <summary>
        /// Window messages with this code return early, so the default window procedure never
        /// handles them. All other messages go through to the base.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            if (m.Msg == 0x0203)
                return;
            base.DefWndProc(ref m);
        }

        /// <summary>
        /// A plain list of node types with no members of its own, used as the type of ImageMap.
        /// </summary>
        protected class ProjectImageMap : List<ProjectNodeType>
        {
        }
    }
}
