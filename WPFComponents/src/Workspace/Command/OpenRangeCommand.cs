/*
 * Resolves a memory range to a project tree node and opens it. It tries the range as a memory node
 * first, then the file-system node of the range's owner. Manual evidence nodes open a data-file
 * wrapper for the matching evidence instead of the node itself. If no node is found, nothing
 * happens.
 */
using Zalvetor.Common.Services.Infrastructure;
using Data.Files;
using Data.Memory;
using Infrastructure.Interfaces.Tree;
using Logic.Services.ManualEvidence;
using WPFComponents.Core;
using WPFComponents.ViewModels.Tree;
using System.Linq;
using WPFComponents.Services.ProjectTree;

namespace WPFComponents.Workspace.Command
{
    public class OpenRangeCommand : ICommand
    {
        private readonly ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();
        private MemoryRange _range;
        /// <summary>
        /// Zero means no offset data is attached after opening.
        /// </summary>
        private long _offset;

        public OpenRangeCommand(MemoryRange range)
            : this(range, 0)
        {
        }

        public OpenRangeCommand(MemoryRange range, long offset)
        {
            _range = range;
            _offset = offset;
        }

        public void Run()
        {
            ITreeNode node = null;

            MemoryNode memory = _range as MemoryNode;
            if (memory != null)
            {
                //A memory range contained withing another node
                node = _projectTreeService.GetMemoryRangeNodeFromMemoryNode(memory);
            }
            // Fallback when the range is not a memory node or no range node was found for it.
            if (node == null && _range != null)
            {
                var owner = _range.Owner as Node;
                if (owner != null)
                {
                    //A file within manual evidence, or a low level physical item
                    node = _projectTreeService.GetFileSystemNodeFromNode(owner);
                }
            }

            if (node != null)
            {
                // A data file inside a data file: the owner's evidence record is found by node Id,
                // bound into data-file items, and opened through a document wrapper. Any missing
                // piece returns without opening anything.
                if (node is ManualEvidenceNode)
                {
                    //Special handling here for opening a data file within a data file
                    var owner = _range.Owner as Node;
                    if (owner == null)
                    {
                        return;
                    }
                    var allData = ((ManualEvidenceNode)node).Data as System.Collections.Generic.IEnumerable<Data.Store.ManualEvidence>;
                    if (allData == null)
                    {
                        return;
                    }
                    var specificData = allData.FirstOrDefault(e => e.Node.Id == owner.Id);
                    
                    // In case the node does not found .
                    if (specificData == null)
                    {
                        return;
                    }

                    var collection = WPFComponents.DataControllers.ManualEvidenceController.BindDataFileItems(new System.Collections.Generic.List<Data.Store.ManualEvidence>{ specificData});
                    var childItem = collection.First();
                    var wrapper = new WPFComponents.DataBinding.DataFiles.DataFileItemDocumentWrapper(childItem);
                    wrapper.Open();
                    return;
                }

                node.Open();
                // Only a nonzero offset is appended, as an "Offset" value on the opened node's
                // document.
                if (_offset != 0)
                {
                    Services.Document.DocumentService.AppendData(new[] {new Logic.DataContent.GenericDataContent<long>("Offset", _offset)}, node.ProjectId, node.Id);
                }
            }
        }
    }
}
