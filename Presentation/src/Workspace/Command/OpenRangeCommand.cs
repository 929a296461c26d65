/*
 * Opens the project tree node for a memory range and, when an offset is given, passes it to the
 * opened document. A MemoryNode range is looked up as a memory range node first. Otherwise, the
 * range owner's file-system node is used.
 */
using System;
using Data;
using Data.Files;
using Data.Memory;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Zalvetor.Common.Services.Infrastructure;
using Logic;
using Logic.DataContent;
using Presentation.Core;
using Presentation.Services.Document;
using Presentation.Services.ProjectTree;

namespace Presentation.Workspace.Command
{
    public class OpenRangeCommand : ICommand
    {
        /// <summary>
        /// Resolved when the command is constructed, so the service must already be registered with
        /// ServiceManager at that point.
        /// </summary>
        private readonly ProjectTreeService _projectTreeService =
            ServiceManager.Get<ProjectTreeService>();

        private MemoryRange _range;
        private long _offset;

        /// <summary>
        /// Offset 0 means no offset data is sent after opening.
        /// </summary>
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
            ITreeNode treeNode = null;

            var memoryNode = _range as MemoryNode;
            if (memoryNode != null)
                treeNode = _projectTreeService.GetMemoryRangeNodeFromMemoryNode(memoryNode);

            // Also reached when the range is a MemoryNode but has no memory range node in the
            // tree.
            if (treeNode == null)
            {
                var node = _range.Owner as Node;

                if (node != null)
                {
                    treeNode = _projectTreeService.GetFileSystemNodeFromNode(node);
                }
            }

            // If neither lookup finds a node, the command does nothing.
            if (treeNode != null)
            {
                treeNode.Open();

                // The offset is appended only after Open, addressed by the node's project and id,
                // so it reaches the document that was just opened.
                if (_offset != 0)
                {
                    var offsetContent = new GenericDataContent<Int64>("Offset", _offset);

                    DocumentService.AppendData(new IDataContent[] { offsetContent }, treeNode.ProjectId, treeNode.Id);
                }
            }
        }
    }
}
