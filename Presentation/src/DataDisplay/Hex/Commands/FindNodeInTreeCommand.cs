/*
 * Command that selects, in the project tree, the file-system node behind the data shown in a hex
 * view. Run handles the view's data only when it is a MemoryRange owned by a Node, and then maps
 * that node through ProjectTreeService.
 */
using Zalvetor.Common.Services.Infrastructure;
using Data.Files;
using Data.Memory;
using Presentation.Core;
using Presentation.DataDisplay.Hex.HexView;
using Presentation.Services.ProjectTree;

namespace Presentation.DataDisplay.Hex.Commands
{
    internal class FindNodeInTreeCommand : ICommand
    {       
        private readonly HexDataViewController _hexDataViewController;
        

        public FindNodeInTreeCommand(HexDataViewController hexDataViewController)
        {
            _hexDataViewController = hexDataViewController;
        }

        public void Run()
        {
            var memRange = _hexDataViewController.ViewContent.Data as MemoryRange;
            // Hex views showing anything other than a memory range do nothing.
            if (memRange == null) return;

            var node = memRange.Owner as Node;

            // Ranges whose owner is not a Node are ignored and leave the tree selection unchanged.
            if (node == null) return;

            var serv = ServiceManager.Get<ProjectTreeService>();
            serv.SelectedNode = serv.GetFileSystemNodeFromNode(node);
        }
    }
}
