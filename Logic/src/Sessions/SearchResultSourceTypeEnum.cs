using System;

namespace Logic.Sessions
{
    [Serializable]
    public enum SearchResultSourceTypeEnum
    {
        /// <summary>
        /// Node is the only member, so it is also the default value.
        /// </summary>
        Node,

        // Other names callers use for a file node.
        File = Node,
        FileNode = Node
    }
}
