/*
 * Builds the hex viewer's command toolbar from a work item, binding each button to a command
 * object that works on the work item's hex view controller, main controller or bookmarks
 * controller. A jump box lets the user pick an address; picking one moves the hex view to that
 * offset and gives it focus. UpdateView shows the locate-in-tree button only while the displayed
 * range is owned by a Node.
 */
using Presentation.Properties;
using System.Windows.Forms;
using Data.Memory;
using Presentation.CommandStrip;
using Presentation.DataDisplay.Hex.Commands;
using Presentation.DataDisplay.Hex.Jump;
using Data.Files;
using System;
using Common.Resources;

namespace Presentation.DataDisplay.Hex
{
	internal class HexDataDisplayerToolStrip : ToolStripBase
	{
		#region Fields
		private readonly JumpBox _jumpBox;
		private ToolStripCommand _showFileInTree;
		/// <summary>
		/// Kept so the jump box handler can reach the hex view controller after construction.
		/// </summary>
		private HexDataDisplayerWorkItem _hexDataDisplayerWorkItem;
		#endregion

		#region Constructor
		public HexDataDisplayerToolStrip(HexDataDisplayerWorkItem workItem)
		{
			GripStyle = ToolStripGripStyle.Hidden;
			_hexDataDisplayerWorkItem = workItem;

			// The third argument is a status evaluator; only the copy button and the three toggle
			// buttons supply one, and the rest pass null.
			var save = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripSave"), Resources.Save, null, new SaveAllCommand(workItem.HexDataViewController));
			var ctrlC = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripCopySelection"), Resources.Copy, workItem.CopyMenuCommandStatusEvaluator, new CopySelectionCommand(workItem.HexDataViewController));
			var find = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripFind"), Resources.FindIcon, null, new FindCommand(workItem.Controller));
			var nextFind = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripFindNext"), Resources.FindNextIcon, null, new FindNextCommand(workItem.Controller));
			var addBookmark = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripAddBookmark"), Resources.Bookmark, null, new AddNewBookmarkCommand(workItem.BookmarksViewController, workItem.HexDataViewController));
			var goTo = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripGoTo"), Resources.GoTo, null, new GoToCommand(workItem.HexDataViewController));
			// Kept in a field so GotoAddress can read its selection and the JumpBox property can
			// expose it; its selection change drives navigation.
			_jumpBox = new JumpBox();
			_jumpBox.SelectedIndexChanged += GotoAddress;
			var jumpBack = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripJumpBack"), Resources.JumpBack, null, new JumpCommand(workItem.HexDataViewController, JumpCommand.JumpDirection.Backward));
			var jumpForward = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripJumpForward"), Resources.JumpForward, null, new JumpCommand(workItem.HexDataViewController, JumpCommand.JumpDirection.Forward));
			var toggleInfoFrame = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripToggleInfoFrame"), Resources.ToolTip, workItem.HexDataViewController.AlterToolTipStatusEvaluator, new ToggleInfoFrameCommand(workItem.HexDataViewController));
			var toggleAddress = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripToggleAddress"), Resources.ToggleLineNumbers, workItem.HexDataViewController.AlterLineNumbersStatusEvaluator, new ToggleLineNumbersCommand(workItem.HexDataViewController));
			var toggleAscii = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripToggleASCIIView"), Resources.ToggleStringData, workItem.HexDataViewController.AlterStringDataStatusEvaluator, new ToggleStringDataCommand(workItem.HexDataViewController));
			_showFileInTree = new ToolStripCommand(ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripLocateFileInTree"), Resources.FindInTree, null, new FindNodeInTreeCommand(workItem.HexDataViewController));


			// Item order sets the toolbar layout: file, search and bookmark actions, then address
			// navigation, then view toggles, then locate-in-tree, split by separators.
			Items.AddRange(new ToolStripItem[]
			               	{
			               			save, ctrlC, find, nextFind, addBookmark, new ToolStripSeparator(), goTo, _jumpBox, jumpBack, jumpForward, new ToolStripSeparator(),
			               			toggleInfoFrame, toggleAddress, toggleAscii, new ToolStripSeparator(), _showFileInTree
			               	});
		}
		#endregion

		#region Properties
		public JumpBox JumpBox
		{
			get { return _jumpBox; }
		}
		#endregion

		/// <summary>
		/// Called with the range now shown; a null range, a range with no owner, or one whose owner
		/// is not a Node hides the button.
		/// </summary>
		public void UpdateView(MemoryRange memoryRange)
		{
			var show = memoryRange != null && memoryRange.Owner != null && memoryRange.Owner is Node;
			// The button follows the current range, so it is shown again when a later range
			// comes from a file node.
			_showFileInTree.Visible = show;
		}

		/// <summary>
		/// Handles a selection in the jump box by moving the hex view to the chosen address.
		/// </summary>
		private void GotoAddress(object sender, EventArgs e)
		{
			// Without a work item nothing happens, and the box is not disabled.
			if (_hexDataDisplayerWorkItem != null)
			{
				// The box is disabled while the view moves and enabled again afterwards.
				_jumpBox.Enabled = false;
				var offset = _jumpBox.GetSelectItemNumericValue();
				// A negative value means no usable address, so the view stays where it is; 0 still
				// jumps to the start.
				if (offset >= 0)
				{
					_hexDataDisplayerWorkItem.HexDataViewController.SetOffset(offset);
					_hexDataDisplayerWorkItem.HexDataViewController.Focus();
				}
				_jumpBox.Enabled = true;
			}
		}
	}
}
