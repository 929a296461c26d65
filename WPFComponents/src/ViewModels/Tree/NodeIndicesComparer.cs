/*
 * Orders project-tree nodes by their runtime type, using a fixed rank table filled once in the
 * static constructor. Compare looks up the exact type of each node and subtracts the two ranks. A
 * type missing from the table gets rank 0, so it sorts before every listed type, and a null node
 * sorts before any non-null node.
 */
using System;
using System.Collections.Generic;

using Infrastructure.Interfaces.Tree;

namespace WPFComponents.ViewModels.Tree
{
    public class NodeIndicesComparer : IComparer<ITreeNode>
    {
        /// <summary>
        /// Keyed by exact runtime type, so a subclass of a listed node type is not found and gets
        /// rank 0.
        /// </summary>
        private static readonly Dictionary<Type, int> NodeIndices = new Dictionary<Type, int>();

        static NodeIndicesComparer()
        {
            NodeIndices.Add(typeof(ExtractionSummaryNode), 1);
            NodeIndices.Add(typeof(DeviceInfoNode), 2);
            NodeIndices.Add(typeof(ImagesNode), 3);
            NodeIndices.Add(typeof(MemoryRangesNode), 4);
            NodeIndices.Add(typeof(FileSystemsNode), 5);
            NodeIndices.Add(typeof(AnalyzedDataNode), 6);
            NodeIndices.Add(typeof(DataFilesNode), 7);
            NodeIndices.Add(typeof(CarvingNode), 8);
            NodeIndices.Add(typeof(TagsNode), 9);
            NodeIndices.Add(typeof(ManualEvidenceMainNode), 10);
            NodeIndices.Add(typeof(TimeLineNode), 11);
            NodeIndices.Add(typeof(WatchListsNode), 12);
            NodeIndices.Add(typeof(MalwareNode), 13);
            NodeIndices.Add(typeof(ProjectAnalyticsNode), 14);
            NodeIndices.Add(typeof(HexBookmarksNode), 15);
            NodeIndices.Add(typeof(EntityBookmarksNode), 16);
            NodeIndices.Add(typeof(ReportsNode), 17);
        }

        #region IComparer<ITreeNode> Members

        /// <summary>
        /// Compares two tree nodes.
        /// </summary>
        /// <param name="node1">The first node to compare.</param>
        /// <param name="node2">The second node to compare.</param>
        public int Compare(ITreeNode node1, ITreeNode node2)
        {
            // This is a reference check, so two nulls or the same instance compare equal.
            if (node1 == node2)
                return 0;
            if (node1 == null)
                return -1;
            if (node2 == null)
                return 1;

            Type type1 = node1.GetType();
            Type type2 = node2.GetType();

            int index1;
            // On a miss TryGetValue leaves index1 at 0.
            NodeIndices.TryGetValue(type1, out index1);

            int index2;
            NodeIndices.TryGetValue(type2, out index2);

            // Ranks are 1 to 17, so the subtraction cannot overflow. For example, DeviceInfoNode
            // (2) against ReportsNode (17) gives -15, so DeviceInfoNode comes first, and two nodes
            // of one type give 0.
            return index1 - index2;
        }
        #endregion
    }
}
