using System.Collections.Generic;
using Data.Files;

namespace ReportBase
{
    /// <summary>
    /// A file node as a report lists it.
    /// </summary>
    public class ExportedNode
    {
        public ExportedNode(Node node)
        {
            Node = node;
        }

        public Node Node { get; private set; }

        public IEnumerable<string> Tags
        {
            get { return Node.Tags; }
        }
    }
}
