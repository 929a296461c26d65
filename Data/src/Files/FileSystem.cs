using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using Data.Store;

namespace Data.Files
{
    /// <summary>
    /// The top of a tree of nodes. Paths inside it are the names below it joined by '/'; a
    /// leading '/' and empty parts are ignored, so "a/b", "/a/b" and "a//b/" name the same node
    /// and "" names the file system itself.
    /// </summary>
    public class FileSystem : Node
    {
        private static readonly char[] Separators = { '/', '\\' };

        public FileSystem()
            : this(null)
        {
        }

        public FileSystem(string name)
            : base(name, NodeType.Directory)
        {
        }

        /// <summary>
        /// Set by the store's FileSystemCollection while the file system is in it.
        /// </summary>
        public DataStore DataStore { get; internal set; }

        /// <summary>
        /// Raised for a change of the children of any node in the file system, with that node.
        /// </summary>
        public event NodeCollectionChangedEventHandler NodeCollectionChanged;

        internal void RaiseNodeCollectionChanged(Node owner, NotifyCollectionChangedEventArgs e)
        {
            var handler = NodeCollectionChanged;
            if (handler != null)
                handler(owner, e);
        }

        public override string AbsolutePath
        {
            get { return string.Empty; }
        }

        private static string[] Split(string path)
        {
            return (path ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The first node on the path; null when there is none.
        /// </summary>
        public Node GetByPath(string path)
        {
            Node current = this;
            foreach (var name in Split(path))
            {
                current = current.Children.FirstOrDefault(n => n.Name == name);
                if (current == null)
                    return null;
            }
            return current;
        }

        public bool TryGetByPath(string path, out Node node)
        {
            node = GetByPath(path);
            return node != null;
        }

        /// <summary>
        /// All nodes on the path, in tree order; a part may hold the wildcards '*' (any text) and
        /// '?' (one character). Several nodes can share a path, e.g. a deleted and an intact file.
        /// </summary>
        public IEnumerable<Node> Glob(string pattern)
        {
            IEnumerable<Node> current = new Node[] { this };
            foreach (var part in Split(pattern))
            {
                var regex = new Regex("^" + Regex.Escape(part).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.Singleline);
                current = current.SelectMany(n => n.Children).Where(n => n.Name != null && regex.IsMatch(n.Name)).ToList();
            }
            return current;
        }

        /// <summary>
        /// The nodes whose names match the regular expression, ignoring case.
        /// </summary>
        public IEnumerable<Node> Search(string namePattern)
        {
            var regex = new Regex(namePattern, RegexOptions.IgnoreCase);
            return GetAllNodes().Where(n => n.Name != null && regex.IsMatch(n.Name));
        }

        public override string ToString()
        {
            return string.Format("FileSystem '{0}' ({1} nodes)", Name, GetAllNodes().Count());
        }
    }
}
