/*
 * Selects in the project tree the file system node that owns the data shown in the hex view.
 * Nothing happens unless that data is a MemoryRange whose owner is a Node.
 */
using Zalvetor.Common.Services.Infrastructure;
using Data.Files;
using WPFComponents.DataDisplay.Hex.HexView;
using WPFComponents.Services.ProjectTree;
using Data.Memory;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    internal class FindNodeInTreeCommand : Core.ICommand
    {
        #region Members
        private readonly HexDataViewController _hexDataViewController; 
        #endregion

        #region Constructor

        public FindNodeInTreeCommand(HexDataViewController hexDataViewController)
        {
            this._hexDataViewController = hexDataViewController;
        }
        #endregion

        #region Public Methods
        public void Run()
        {
            var memoryRage = _hexDataViewController.ViewContent.Data as MemoryRange;
            if (memoryRage != null)
            {
                var node = memoryRage.Owner as Node;
                if (node != null)
                {
                    var projectTreeService = ServiceManager.Get<ProjectTreeService>();
                    // The owning Node is first mapped to its file system node by the service, and
                    // that node becomes the selection.
                    projectTreeService.SelectedNode = projectTreeService.GetFileSystemNodeFromNode(node);
                }
            }
        }
        #endregion
    }
}
