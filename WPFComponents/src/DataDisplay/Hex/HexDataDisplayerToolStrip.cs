/*
 * Builds the hex viewer's toolbar. Each button is a ToolStripCommand that holds a localized label,
 * an icon, a status evaluator delegate or null, and a command bound to one of the work item's
 * controllers. A JumpBox moves the view to an address when its selection changes. UpdateView shows
 * the locate-in-tree button only when the displayed range belongs to a file node. The constructor
 * needs a work item whose controllers already exist, because every command captures them at
 * construction.
 */
using System;
using System.Windows.Forms;
using WPFComponents.CommandStrip;
using WPFComponents.DataDisplay.Hex.Commands;
using WPFComponents.DataDisplay.Hex.Jump;
using WPFComponents.Properties;

namespace WPFComponents.DataDisplay.Hex
{
    /// <summary>
    /// Tool strip of the hex data displayer.
    /// </summary>
    internal class HexDataDisplayerToolStrip : ToolStripBase
    {
        private readonly JumpBox _jumpBox;
        private ToolStripCommand _showFileInTree;
        /// <summary>
        /// Kept so that GotoAddress can reach the view controller after construction; GotoAddress
        /// does nothing while this is null.
        /// </summary>
        private HexDataDisplayerWorkItem _hexDataDisplayerWorkItem;
        public HexDataDisplayerToolStrip(HexDataDisplayerWorkItem workItem)
        {
            GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            _hexDataDisplayerWorkItem = workItem;

            ToolStripCommand saveMenuCommand = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripSave"), Resources.Save, null, new SaveAllCommand(workItem.HexDataViewController));
            // Copy passes a status evaluator from the work item, while save, find and find-next
            // pass null.
            ToolStripCommand copyMenuCommand = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripCopySelection"), Resources.Copy, new CommandItemStatusEvaluatorDelegate(workItem.CopyMenuCommandStatusEvaluator), new CopySelectionCommand(workItem.HexDataViewController));

            ToolStripCommand findMenuCommand = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripFind"), Resources.FindIcon, null, new FindCommand(workItem.Controller));
            ToolStripCommand findNextMenuCommand = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripFindNext"), Resources.FindNextIcon, null, new FindNextCommand(workItem.Controller));

            ToolStripCommand saveBookmarkMenuCommand = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripAddBookmark"), Resources.Bookmark, null, new AddNewBookmarkCommand(workItem.BookmarksViewController, workItem.HexDataViewController));

            ToolStripCommand gotoMenuCommand = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripGoTo"), Resources.GoTo, null, new GoToCommand(workItem.HexDataViewController));
            _jumpBox = new JumpBox();
            // Every selection change in the box runs GotoAddress.
            _jumpBox.SelectedIndexChanged += GotoAddress;
            // Both jump commands use the same class and differ only in the JumpDirection passed to
            // it.
            ToolStripCommand jumpBackMenuCommand = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripJumpBack"), Resources.JumpBack, null, new JumpCommand(workItem.HexDataViewController, JumpCommand.JumpDirection.Backward));
            ToolStripCommand jumpForwardMenuCommand = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripJumpForward"), Resources.JumpForward, null, new JumpCommand(workItem.HexDataViewController, JumpCommand.JumpDirection.Forward));

            // Each of the three toggles takes its own status evaluator from HexDataViewController,
            // paired with the command that switches the same view setting.
            ToolStripCommand toggleStatusMenuCommand = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripToggleInfoFrame"), Resources.ToolTip, new CommandItemStatusEvaluatorDelegate(workItem.HexDataViewController.AlterToolTipStatusEvaluator), new ToggleInfoFrameCommand(workItem.HexDataViewController));
            ToolStripCommand toggleLineNumbersMenuCommand = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripToggleAddress"), Resources.ToggleLineNumbers, new CommandItemStatusEvaluatorDelegate(workItem.HexDataViewController.AlterLineNumbersStatusEvaluator), new ToggleLineNumbersCommand(workItem.HexDataViewController));
            ToolStripCommand toggleStringsMenuCommand = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripToggleASCIIView"), Resources.ToggleStringData, new CommandItemStatusEvaluatorDelegate(workItem.HexDataViewController.AlterStringDataStatusEvaluator), new ToggleStringDataCommand(workItem.HexDataViewController));

            // Kept in a field, unlike the other commands, because UpdateView later changes its
            // visibility.
            _showFileInTree = new ToolStripCommand(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayToolStripLocateFileInTree"), Resources.FindInTree, null, new FindNodeInTreeCommand(workItem.HexDataViewController));

            // This order is the order on screen; the separators split off the navigation group,
            // the view toggles and the tree command.
            Items.AddRange(new ToolStripItem[]{					
													saveMenuCommand,
													copyMenuCommand,
													findMenuCommand,
                                                    findNextMenuCommand,
                                                    saveBookmarkMenuCommand,
                                                    new ToolStripSeparator(),
													gotoMenuCommand,									
													_jumpBox,
													jumpBackMenuCommand,
													jumpForwardMenuCommand,
													new ToolStripSeparator(),
													toggleStatusMenuCommand,
													toggleLineNumbersMenuCommand,
													toggleStringsMenuCommand,
													new ToolStripSeparator(),
                                                    _showFileInTree
											  });
        }

        public JumpBox JumpBox
        {
            get { return _jumpBox; }
        }

        /// <summary>
        /// Shows the command for a file range and hides it for any other range.
        /// </summary>
        public void UpdateView(Data.Memory.MemoryRange memoryRange)
        {
            // A null range, a null owner or an owner of any type other than a file node gives
            // false and hides the button.
            bool isFileRange = memoryRange != null && memoryRange.Owner != null && memoryRange.Owner is Data.Files.Node;

            _showFileInTree.Visible = isFileRange;
        }
       
        private void GotoAddress(object sender, EventArgs e)
        {
            if (_hexDataDisplayerWorkItem != null)
            {
                // The box stays disabled while the offset is read and applied, and is enabled
                // again afterwards.
                _jumpBox.Enabled = false;
                
                long location = _jumpBox.GetSelectItemNumericValue();
                // A negative value from the box skips the jump, leaving the offset and focus
                // unchanged.
                if (location >= 0)
                {
                    _hexDataDisplayerWorkItem.HexDataViewController.SetOffset(location);
                    // Moves keyboard focus to the hex view after the offset changes.
                    _hexDataDisplayerWorkItem.HexDataViewController.Focus();
                }

                _jumpBox.Enabled = true;
            }
        }
    }
}
