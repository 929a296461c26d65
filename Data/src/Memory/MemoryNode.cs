using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Utils.Collections;
using Utils.Streams;

namespace Data.Memory
{
    /// <summary>
    /// A named range of memory, such as an extraction image or a part of one; named parts of it
    /// are its children. The node owns the streams its chunks are read from (other than other
    /// ranges) and closes them when disposed.
    /// </summary>
    public class MemoryNode : MemoryRange
    {
        public MemoryNode(string name, IEnumerable<Chunk> chunks)
            : base(chunks)
        {
            Name = name;
            Children = new MemoryNodeCollection(this);
        }

        public string Name { get; set; }

        /// <summary>
        /// The node this one is a part of; null for a top node.
        /// </summary>
        public MemoryNode Parent { get; internal set; }

        public MemoryNodeCollection Children { get; private set; }

        /// <summary>
        /// The path from the top node down to this one, both included.
        /// </summary>
        public MemoryNode[] GetHierarchy()
        {
            var hierarchy = new List<MemoryNode>();
            for (var node = this; node != null; node = node.Parent)
            {
                hierarchy.Insert(0, node);
            }
            return hierarchy.ToArray();
        }

        public override string GetName()
        {
            return Name;
        }

        public override string ToString()
        {
            return string.Format("MemoryNode '{0}' ({1} bytes)", Name, Length);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                foreach (var child in Children.ToList())
                {
                    child.Dispose();
                }

                foreach (var stream in Chunks.Select(c => c.BaseStream).Where(s => !(s is MemoryRange)).Distinct().ToList())
                {
                    stream.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The parts of a memory node; a node added here gets the owner as its parent.
    /// </summary>
    public class MemoryNodeCollection : ObservableList<MemoryNode>
    {
        public MemoryNodeCollection(MemoryNode owner)
        {
            Owner = owner;
        }

        public MemoryNode Owner { get; private set; }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (MemoryNode node in e.OldItems)
                {
                    if (node.Parent == Owner)
                        node.Parent = null;
                }
            }

            if (e.NewItems != null)
            {
                foreach (MemoryNode node in e.NewItems)
                {
                    node.Parent = Owner;
                }
            }

            base.OnCollectionChanged(e);
        }

        /// <summary>
        /// Every node below the owner, each followed by its own parts.
        /// </summary>
        public IEnumerable<MemoryNode> GetAllNodes()
        {
            foreach (var node in this)
            {
                yield return node;
                foreach (var child in node.Children.GetAllNodes())
                    yield return child;
            }
        }
    }
}
