/*
 * Project tree node for a file flagged as infected, labelled "name (information)", which keeps
 * both the file node and its malware info for later use.
 */
namespace Presentation.ProjectTree
{
    using BitDefenderWrapper;
    using Data.Files;

    internal class ProjectInfectedFile : ProjectNode
    {
        public ProjectInfectedFile(Node node, MalwareInfo malwareInfo)
            : base(ProjectNodeType.InfectedFile, string.Format("{0} ({1})", node.Name, malwareInfo.Information))
        {
            this.FileNode = node;
            this.MalwareInfo = malwareInfo;
        }

        public Node FileNode { get; private set; }

        public MalwareInfo MalwareInfo { get; private set; }
    }
}
