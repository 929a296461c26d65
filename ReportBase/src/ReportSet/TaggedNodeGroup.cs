using System.Collections.Generic;
using System.Linq;
using Data.Files;

namespace ReportBase.ReportSet
{
    /// <summary>
    /// The files of one tag (its Name), or the carved images when IsCarved.
    /// </summary>
    public class TaggedNodeGroup : SetGroup<ExportedNode>
    {
        public TaggedNodeGroup(string name, IEnumerable<Node> nodes, int total, int totalDeleted)
            : base(name, nodes.Select(n => new ExportedNode(n)).ToList(), total, totalDeleted)
        {
        }

        public TaggedNodeGroup(IEnumerable<ExportedNode> nodes)
            : base(nodes)
        {
        }

        public string Tag
        {
            get { return Name; }
        }

        public bool IsCarved { get; set; }
    }
}
