using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Data.Core;
using Data.EntityKey;
using Data.Memory;
using Data.Models;
using Data.Tags;
using Services;
using Utils.Search;
using Utils.Types;

namespace Data.Files
{
    /// <summary>
    /// A file, folder or link of an extracted file system. The top of every tree is a
    /// <see cref="FileSystem"/>; a node's path is the names from there down, joined by '/'.
    /// </summary>
    public class Node : INotifyPropertyChanged, IIdentifiable, IUniqueInfo, IJumpable, IEnumerable<Node>
    {
        private string _name;
        private MemoryRange _data;
        private DeletedState _deleted;
        private NodeType _type;
        private TimeStamp _creationTime;
        private TimeStamp _modifyTime;
        private TimeStamp _accessTime;

        /// <summary>
        /// Raised by NodeUsed, when a model starts to use a node.
        /// </summary>
        public static event NodeUsedEventHandler NodeUsedEvent;

        public Node()
            : this(null, NodeType.Directory, Guid.NewGuid())
        {
        }

        public Node(NodeType type)
            : this(null, type, Guid.NewGuid())
        {
        }

        public Node(NodeType type, Guid id)
            : this(null, type, id)
        {
        }

        public Node(string name)
            : this(name, NodeType.Directory, Guid.NewGuid())
        {
        }

        public Node(string name, NodeType type)
            : this(name, type, Guid.NewGuid())
        {
        }

        private Node(string name, NodeType type, Guid id)
        {
            _name = name;
            _type = type;
            Id = id;
            Children = new NodeCollection(this);
            Tags = new TagCollection(this);
            MetaData = new MetaData();
            SourceModels = new List<SourceEvent>();
            JumpTargets = new List<IIdentifiable>();
        }

        public static Node CreateFile()
        {
            return new Node(NodeType.File);
        }

        public static Node CreateDirectory()
        {
            return new Node(NodeType.Directory);
        }

        #region Properties

        public Guid Id { get; private set; }

        /// <summary>
        /// The same as Id.
        /// </summary>
        public Guid Guid
        {
            get { return Id; }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public NodeType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// The file's content; the range gets the node as its owner.
        /// </summary>
        public MemoryRange Data
        {
            get { return _data; }
            set
            {
                _data = value;
                if (_data != null)
                    _data.Owner = this;
                OnPropertyChanged("Data");
                OnPropertyChanged("Size");
            }
        }

        /// <summary>
        /// The length of the content; 0 without content.
        /// </summary>
        public long Size
        {
            get { return _data != null ? _data.Length : 0; }
        }

        public DeletedState Deleted
        {
            get { return _deleted; }
            set
            {
                _deleted = value;
                OnPropertyChanged("Deleted");
            }
        }

        public TimeStamp CreationTime
        {
            get { return _creationTime; }
            set
            {
                _creationTime = value;
                OnPropertyChanged("CreationTime");
            }
        }

        public TimeStamp ModifyTime
        {
            get { return _modifyTime; }
            set
            {
                _modifyTime = value;
                OnPropertyChanged("ModifyTime");
            }
        }

        public TimeStamp AccessTime
        {
            get { return _accessTime; }
            set
            {
                _accessTime = value;
                OnPropertyChanged("AccessTime");
            }
        }

        public bool IsCarved { get; set; }

        /// <summary>
        /// Set for a file found as an attachment of a model (see SourceModels).
        /// </summary>
        public bool IsAttachment { get; set; }

        public Node Parent { get; set; }

        public NodeCollection Children { get; private set; }

        public TagCollection Tags { get; private set; }

        /// <summary>
        /// Tags that parsers give the node while they use it; they are the node's tags.
        /// </summary>
        public TagCollection ParserTags
        {
            get { return Tags; }
        }

        public MetaData MetaData { get; private set; }

        /// <summary>
        /// The models this file is attached to.
        /// </summary>
        public List<SourceEvent> SourceModels { get; set; }

        public IList<IIdentifiable> JumpTargets { get; set; }

        /// <summary>
        /// The file system the node is in: the top of its tree, when that is one.
        /// </summary>
        public FileSystem FileSystem
        {
            get
            {
                var node = this;
                while (node.Parent != null)
                    node = node.Parent;
                return node as FileSystem;
            }
        }

        /// <summary>
        /// The names from the top of the tree down to this node, each after a '/': "/a/b.txt".
        /// A file system's own path is empty.
        /// </summary>
        public virtual string AbsolutePath
        {
            get { return (Parent != null ? Parent.AbsolutePath : string.Empty) + "/" + Name; }
        }

        /// <summary>
        /// The path of the folder the node is in.
        /// </summary>
        public string Folder
        {
            get { return Parent != null ? Parent.AbsolutePath : string.Empty; }
        }

        #endregion

        #region Tree

        /// <summary>
        /// The nodes from the top of the tree down to this one, both included.
        /// </summary>
        public Node[] GetHierarchy()
        {
            var hierarchy = new List<Node>();
            for (var node = this; node != null; node = node.Parent)
                hierarchy.Insert(0, node);
            return hierarchy.ToArray();
        }

        /// <summary>
        /// Every node below this one, each followed by the nodes below it.
        /// </summary>
        public IEnumerable<Node> GetAllNodes()
        {
            return Children.GetAllNodes();
        }

        /// <summary>
        /// The nodes below this one that have all the flags of type.
        /// </summary>
        public IEnumerable<Node> GetAllNodes(NodeType type)
        {
            return Children.GetAllNodes(type);
        }

        /// <summary>
        /// The first child with this name and all the flags of type; null when there is none.
        /// </summary>
        public Node GetFirstNode(string name, NodeType type)
        {
            return Children.FirstOrDefault(n => n.Name == name && (n.Type & type) == type);
        }

        /// <summary>
        /// Passes a change of a children list up to the file system the node is in.
        /// </summary>
        internal void OnChildrenChanged(Node owner, NotifyCollectionChangedEventArgs e)
        {
            var fileSystem = FileSystem;
            if (fileSystem != null)
                fileSystem.RaiseNodeCollectionChanged(owner, e);
        }

        #endregion

        #region Use, search, keys

        public void NodeUsed()
        {
            var handler = NodeUsedEvent;
            if (handler != null)
                handler(this);
        }

        /// <summary>
        /// A match on the node's name, if the name holds the term.
        /// </summary>
        public IEnumerable<SearchMatch> SearchMatch(SearchTerm term)
        {
            if (term == null)
                yield break;

            var match = Models.SearchMatch.SearchTerm(Name, term);
            if (match != null)
            {
                match.FieldName = "Name";
                yield return match;
            }
        }

        /// <summary>
        /// The key hashes where the content lies in memory, or the file system's name and the
        /// node's path for a node without content there.
        /// </summary>
        public EntityKey.EntityKey GetEntityKey()
        {
            var keySource = Model.GetMemoryKey(Data);
            if (string.IsNullOrEmpty(keySource))
            {
                var fileSystem = FileSystem;
                keySource = string.Format("[{0}:{1}]", fileSystem != null ? fileSystem.Name : string.Empty, AbsolutePath);
            }

            return new EntityKey.EntityKey(this, Deleted.ToString(), null, IsCarved) { HashCode = MurmurHash2.GetHashCode(keySource) };
        }

        public bool EqualsByKey(EntityKey.EntityKey key)
        {
            return GetEntityKey().Equals(key);
        }

        #endregion

        #region Notification

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Tells views that the value of the property changed in place, e.g. a shifted time stamp.
        /// </summary>
        public void RaiseRefreshValue(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        #endregion

        /// <summary>
        /// A node enumerates its children.
        /// </summary>
        public IEnumerator<Node> GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return string.Format("{0} '{1}'", Type, AbsolutePath);
        }

        public string __repr__()
        {
            return ToString();
        }
    }
}
