/*
 * Holds a named tag with its own Guid and an ordered, duplicate-free set of nodes. A list keeps
 * insertion order and index access, and a HashSet gives fast membership tests. Only code in the
 * same assembly can add or remove nodes, and each change raises PropertyChanged for Count.
 */
#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Utils.Collections;
using Data.Files;
#endregion Usings

namespace Data.Store
{
    public class Tag : ITag, Utils.Collections.IReadOnlyCollection<Node>, IEnumerable<Node>, INotifyPropertyChanged
    {
        public Tag(string tag)
        {
            Name = tag;
            // A new Guid per instance, so two tags with the same name still differ by Guid.
            Guid = Guid.NewGuid();
        }
        
        #region ITag

        public string Name { get; private set; }
        public Guid Guid { get; private set; }

        #endregion ITag

        readonly List<Node> _nodes = new List<Node>();
        /// <summary>
        /// Must hold exactly the nodes in _nodes; Add and Remove update both together.
        /// </summary>
        readonly HashSet<Node> _nodeSearchHelper = new HashSet<Node>();
        internal void Add(Node item)
        {
            // A duplicate is ignored and raises no notification.
            if (_nodeSearchHelper.Contains(item))
                return;
            _nodes.Add(item);
            _nodeSearchHelper.Add(item);
            OnPropertyChanged("Count");
        }
        internal void Remove(Node item)
        {
            // Raises the Count notification even when the node was not present.
            _nodes.Remove(item);
            _nodeSearchHelper.Remove(item);
            OnPropertyChanged("Count");
        }
        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<Node> GetEnumerator()
        {
            // Enumerates the live list, so a node added or removed during enumeration makes the
            // enumerator throw.
            return _nodes.GetEnumerator();
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion

        #region IReadOnlyCollection members

        public bool Contains(Node item)
        {
            return _nodeSearchHelper.Contains(item);
        }

        public int Count
        {
            get { return _nodes.Count;}
        }

        public Node this[int index] 
        {
            get { return _nodes[index];}
        }

        #endregion IReadOnlyCollection

        public override string ToString()
        {
            // For a tag named x with three nodes, gives "Tag 'x' (3)".
            return String.Format("Tag '{0}' ({1})", Name, Count);
        }
        public string __repr__()
        {
            return ToString();
        }
    }
}
