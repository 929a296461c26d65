using Data.Files;

namespace ReportBase
{
    /// <summary>
    /// A file the malware scan found infected, with what was found in it.
    /// </summary>
    public class InfectedExportedNode : ExportedNode
    {
        public InfectedExportedNode(InfectedNode infectedNode)
            : base(infectedNode.Node)
        {
            InfectedNode = infectedNode;
        }

        public InfectedNode InfectedNode { get; private set; }
    }
}
