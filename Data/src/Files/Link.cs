namespace Data.Files
{
    /// <summary>
    /// A symbolic link: LinkPath names its target, from the top of the file system when it starts
    /// with '/', else from the link's folder; "." and ".." parts are followed.
    /// </summary>
    public class Link : Node
    {
        public Link(string name)
            : base(name, NodeType.Link)
        {
        }

        public string LinkPath { get; set; }

        /// <summary>
        /// The target; null when it is not in the file system.
        /// </summary>
        public Node GetNode()
        {
            var fileSystem = FileSystem;
            if (fileSystem == null || string.IsNullOrEmpty(LinkPath))
                return null;

            var path = LinkPath.Replace('\\', '/');
            var parts = new System.Collections.Generic.List<string>();
            if (!path.StartsWith("/"))
                parts.AddRange(Folder.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries));

            foreach (var part in path.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                if (part == ".")
                    continue;
                if (part == "..")
                {
                    if (parts.Count > 0)
                        parts.RemoveAt(parts.Count - 1);
                    continue;
                }
                parts.Add(part);
            }

            return fileSystem.GetByPath(string.Join("/", parts));
        }
    }
}
