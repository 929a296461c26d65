/*
 * Tree node for a file flagged as malware. Its caption is the file name with the malware
 * information in parentheses, and it exposes both the node and the MalwareInfo.
 */
using BitDefenderWrapper;
using Data.Files;

namespace WPFComponents.ProjectTree
{
    internal class ProjectInfectedFile : ProjectNode
    {
        public Node FileNode { get; private set; }
        public MalwareInfo MalwareInfo { get; private set; }

        public ProjectInfectedFile(Node node, MalwareInfo malwareInfo)
            : base(ProjectNodeType.InfectedFile, string.Format("{0} ({1})", node.Name, malwareInfo.Information))
        {
            FileNode = node;
            MalwareInfo = malwareInfo;
        }
    }
}
