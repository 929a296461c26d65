/*
 * Mirrors another ProjectNode under a data category. It copies the base node's type and text,
 * follows its renames and type changes by relocating itself in the tree, and reports its Guid.
 * Data contents come from the base node, reordered so the content named for the category comes
 * first. OpenWithAssociatedApplication and CopyPath read the file behind the base node by casting
 * it to ProjectFileSystemNode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Common.Resources;
using Data.Files;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.Services.FileSave;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using System.Threading.Tasks;
using TraceLevel = Services.Trace.TraceLevel;

namespace WPFComponents.ProjectTree
{
	internal class ProjectDataFile : ProjectNode
	{
		private static readonly string MENU_GOTO_FILE = ResourceService.GetString("ClientProjectTreeProjectDataFileGoToFile");
		private static readonly string COPY_PATH_MENU_OPTION = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeCopyPath");
		private static readonly string OPEN_CONTEXT_MENU_OPTION = ResourceService.GetString("PresentationProjectTreeProjectDataFileOpen");

		/// <summary>
		/// Type and text come from the base node, while the type argument only selects the default
		/// content name. An unsupported type throws before any base-node handlers are attached.
		/// </summary>
		public ProjectDataFile(ProjectNode node, ProjectNodeType type) : base(node.Type, node.Text)
		{
			BaseNode = node;
			DefaultDataContent = GetDefaultContentName(type);
			BaseNode.Removed += OnBaseNodeRemoved;
			BaseNode.Renamed += OnBaseNodeRenamed;
			BaseNode.TypeChanged += OnBaseNodeTypeChanged;
		}

		/// <summary>
		/// Example: contents named A, Image, B with default "Image" come out as Image, A, B, and
		/// the remaining order is kept. ToList queries the base node only once.
		/// </summary>
		public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
		{
			var list = BaseNode.GetDataContents(displayMethod).ToList();
			return list.Where(x => x.Name == DefaultDataContent).Concat(list.Where(x => x.Name != DefaultDataContent));
		}

		/// <summary>
		/// Maps each category node type to the content name shown first; any other type throws
		/// ArgumentException.
		/// </summary>
		private static string GetDefaultContentName(ProjectNodeType type)
		{
			switch(type)
			{
				case ProjectNodeType.DataImages: return "Image";
				case ProjectNodeType.DataVideos: return "Videos";
				case ProjectNodeType.DataAudio: return "Audio";
				case ProjectNodeType.DataText: return "Text";
				case ProjectNodeType.DataBase: return "Data bases";
				case ProjectNodeType.Configuration: return "Configuration";
				case ProjectNodeType.Applications: return "Applications";
				case ProjectNodeType.EntityBookmark: return "Entity bookmarks";
				default: throw new ArgumentException();
			}
		}

		/// <summary>
		/// Detaches all three handlers so the removed base node no longer references this node.
		/// </summary>
		private void OnBaseNodeRemoved(ProjectNode sender)
		{
			BaseNode.Removed -= OnBaseNodeRemoved;
			BaseNode.Renamed -= OnBaseNodeRenamed;
			BaseNode.TypeChanged -= OnBaseNodeTypeChanged;
		}

		/// <summary>
		/// Text is copied first so the relocation sees the new name.
		/// </summary>
		private void OnBaseNodeRenamed(ProjectNode sender)
		{
			Text = BaseNode.Text;
			ProjectTreeUtil.RelocateNode(this);
		}

		/// <summary>
		/// Type is copied before relocating, for the same reason as the rename handler.
		/// </summary>
		private void OnBaseNodeTypeChanged(ProjectNode sender)
		{
			Type = BaseNode.Type;
			ProjectTreeUtil.RelocateNode(this);
		}

		internal override void OnOpen()
		{

		}

		protected override void ModifyContextMenu(ContextMenu contextMenu)
		{
		}

		/// <summary>
		/// A zero-size file only shows a message. Otherwise the data is written to a temp file and
		/// launched through the shell on a background task. Errors inside the task are logged,
		/// traced and shown there, and they set the flag. The outer catch handles exceptions raised
		/// before the task starts, such as the cast.
		/// </summary>
		private void OpenWithAssociatedApplication(object sender, EventArgs e)
		{
			bool messageWasDisplayed = false;
			try
			{
				Node node = ((ProjectFileSystemNode)BaseNode).Node;
				if (node.Size == 0)
				{
					MessageService.Show("The file which you request to run does not contain any data in it");
					return;
				}

			    Task.Factory.StartNew
				    (() =>
				     {
					     try
					     {
						     string tempFile = FileSaveService.EnsureDataInTempFile(node, "ExternalOpen");
						     var proc = new ProcessStartInfo(tempFile)
						                {
							                ErrorDialog = true,
							                UseShellExecute = true
						                };
						     Process.Start(proc);
					     }
					     catch (Exception ex)
					     {
						     ServiceLog.Error(ex);
						     TraceService.Trace(TraceLevel.Error, "Error occured while trying to open file externally: {0}", ex.Message);
						     MessageService.Show(string.Format("Error occured while trying to open file externally: {0}", ex.Message),
												  ResourceService.GetString("GlobalError"), MessageInput.OK, MessageType.Error);
						     messageWasDisplayed = true;
					     }
				     });
			}
			catch (Exception ex)
			{
				if (messageWasDisplayed == false)
				{
					TraceService.Trace(TraceLevel.Error, "Error occured while trying to open file externally: {0}", ex.Message);
					ServiceLog.Error(ex);
					MessageService.Show(string.Format("Error occured while trying to open file externally: {0}", ex.Message),
										 ResourceService.GetString("GlobalError"), MessageInput.OK, MessageType.Error);
				}
			}
		}

		/// <summary>
		/// Any clipboard or cast exception is swallowed, so a failed copy is silent.
		/// </summary>
		private void CopyPath(object sender, EventArgs e)
		{
			try
			{
				Clipboard.SetText(((ProjectFileSystemNode)BaseNode).Node.AbsolutePath);
			}
			catch (Exception)
			{
			}
		}

		internal override bool CanOpen
		{
			get { return true; }
		}

		/// <summary>
		/// Shares the base node's Guid, so both refer to the same document identity.
		/// </summary>
		public override Guid Guid
		{
			get { return BaseNode.Guid; }
		}

		public ProjectNode BaseNode { get; private set; }

		private string DefaultDataContent { get; set; }
	}
}
