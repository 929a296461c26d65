/*
 * Base view model for one tree view node. It holds check, select, mark, visibility and expansion
 * flags plus a typed data collection, and raises PropertyChanged when they change. Child nodes
 * live in an observable collection whose change handler sets each added child's Parent to this
 * node and clears it for removed children, so parent links follow the collection. Setting
 * IsExpanded to true expands the parent through the same setter, so expansion climbs to the root,
 * and text marking uses this path to reveal matching nodes. Subclasses supply ItemIds and
 * SelectItems and react through the protected virtual On... hooks.
 */
namespace WPFComponents.WPFTreeView
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Windows;

    public abstract class TreeviewNodeVM<T> : ITreeviewNode, INotifyPropertyChanged where T : class
    {
        /// <summary>
        /// Nodes start visible. IsVisible is only a flag here and is not changed by expansion or
        /// marking.
        /// </summary>
        private bool _isVisible = true;

        private bool? _isChecked;
        private bool _isSelected;
        private bool _isExpanded;
        private bool _isMarked;

        private string _text = string.Empty;

        /// <summary>
        /// The collection is created at field initialisation so the constructor can subscribe to it
        /// before any child is added.
        /// </summary>
        private ObservableCollection<ITreeviewNode> _nodes = new ObservableCollection<ITreeviewNode>();
        /// <summary>
        /// Stays null until Data is assigned, and IsEmpty reads its Count, so Data must be set
        /// before IsEmpty is read.
        /// </summary>
        private ObservableCollection<T> _data;
        private TreeviewNodeVM<T> _parent;

        /// <summary>
        /// A new Guid per instance, fixed for the node's lifetime.
        /// </summary>
        private Guid _id = Guid.NewGuid();

        /// <summary>
        /// Checked and expanded are written straight to the fields, so construction raises no
        /// OnChecked or OnExpanded and does not expand any parent.
        /// </summary>
        protected TreeviewNodeVM(string text)
        {
            this._isChecked = true;
            this._isExpanded = true;
            this.Text = text;
            this._nodes.CollectionChanged += this.Nodes_CollectionChanged;
        }

        public Guid Id
        {
            get
            {
                return this._id;
            }
        }

        public abstract IEnumerable<Guid> ItemIds { get; }

        public virtual bool? IsChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                // Goes through SetChecked in non-silent mode so OnChecked runs, but only when the
                // value actually differs.
                if (this._isChecked != value)
                    this.SetChecked(value, false);
            }
        }

        public virtual bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                if (this._isSelected != value)
                {
                    // The field is set before the hook runs, so an OnSelected override that reads
                    // IsSelected sees the new value.
                    this._isSelected = value;
                    this.OnSelected(value);
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        public virtual bool IsMarked
        {
            get
            {
                return this._isMarked;
            }

            set
            {
                if (this._isMarked != value)
                {
                    this._isMarked = value;
                    this.OnMarked(value);
                    this.OnPropertyChanged("IsMarked");
                }
            }
        }

        public virtual bool IsVisible
        {
            get
            {
                return this._isVisible;
            }
            set
            {
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.OnPropertyChanged("IsVisible");
                }
            }
        }

        public virtual bool IsExpanded
        {
            get
            {
                return this._isExpanded;
            }
            set
            {
                // There is no equality guard, so every assignment notifies, and each true
                // assignment expands the ancestors again.
                this._isExpanded = value;
                this.OnPropertyChanged("IsExpanded");
                this.OnExpanded(value);
            }
        }

        public virtual ObservableCollection<T> Data
        {
            get
            {
                return this._data;
            }

            set
            {
                this._data = value;

                this.OnPropertyChanged("Data");
                // IsEmpty is derived from Data, so a change notification is raised for it as well.
                this.OnPropertyChanged("IsEmpty");
            }
        }

        public TreeviewNodeVM<T> Parent
        {
            get
            {
                return this._parent;
            }
            // Normally written only by Nodes_CollectionChanged when this node is added to or
            // removed from another node's Nodes.
            protected set
            {
                this._parent = value;
                this.OnPropertyChanged("Parent");
            }
        }

        public ObservableCollection<ITreeviewNode> Nodes
        {
            get
            {
                return this._nodes;
            }
        }

        /// <summary>
        /// Explicit interface members expose the typed Data and Parent through the untyped
        /// ITreeviewNode view.
        /// </summary>
        IEnumerable ITreeviewNode.Data
        {
            get { return this.Data; }
        }

        ITreeviewNode ITreeviewNode.Parent
        {
            get
            {
                return this.Parent;
            }
        }

        public virtual string Text
        {
            get
            {
                return this._text;
            }
            protected set
            {
                this._text = value;
                this.OnPropertyChanged("Text");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<TreeViewNodeEventArgs> FolderCheckedChanged;

        public Type DataType
        {
            get
            {
                return typeof(T);
            }
        }

        protected bool IsSingleNode
        {
            get
            {
                return this._nodes.Count == 1;
            }
        }

        protected bool IsEmpty
        {
            get
            {
                return this._data.Count == 0;
            }
        }

        /// <summary>
        /// Every item in Nodes must be a TreeviewNodeVM&lt;T&gt;, because the foreach casts each
        /// one to that type.
        /// </summary>
        private void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (TreeviewNodeVM<T> node in e.OldItems)
                    node.Parent = null;
            }

            if (e.NewItems != null)
            {
                foreach (TreeviewNodeVM<T> node in e.NewItems)
                    node.Parent = this;
            }

            // Parent links are updated before listeners and the override are notified, so they see
            // the new tree shape.
            this.OnPropertyChanged("Nodes");
            this.OnNodesCollectionChanged(sender, e);
        }

        protected virtual void OnNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        protected void ExpandToParent()
        {
            var parent = this.Parent;
            if (parent != null)
                parent.IsExpanded = true;
        }

        protected virtual void OnChecked(bool? isChecked, ITreeviewNode source)
        {
        }

        /// <summary>
        /// Reads the property rather than the argument. For example, true on a child sets
        /// parent.IsExpanded, which runs this hook on the parent and continues until a node has no
        /// Parent.
        /// </summary>
        protected virtual void OnExpanded(bool isExpanded)
        {
            if (this.IsExpanded)
                this.ExpandToParent();
        }

        protected virtual void OnSelected(bool isSelected)
        {
        }

        /// <summary>
        /// Expands the ancestors of a matched node so it can be seen. Unmarking collapses nothing.
        /// </summary>
        protected virtual void OnMarked(bool isMarked)
        {
            if (isMarked)
                this.InsureVisible();
        }

        protected void OnFolderCheckedChanged(ITreeviewNode source, bool selected)
        {
            // The event is raised with source as the sender, not this node.
            if (this.FolderCheckedChanged != null)
                this.FolderCheckedChanged(source, new TreeViewNodeEventArgs(selected));
        }

        protected void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Follows Parent links upward until one is null. node itself must not be null.
        /// </summary>
        protected static ITreeviewNode GetRootNode(ITreeviewNode node)
        {
            var current = node;
            while (current.Parent != null)
                current = current.Parent;
            return current;
        }

        /// <summary>
        /// With silent set to true, only the IsChecked notification is raised and OnChecked is
        /// skipped.
        /// </summary>
        protected void SetChecked(bool? isChecked, bool silent)
        {
            this._isChecked = isChecked;

            this.OnPropertyChanged("IsChecked");
            if (!silent)
                this.OnChecked(isChecked, this);
        }

        public abstract void SelectItems(ICollection<object> items, bool isChecked);

        /// <summary>
        /// Children are marked first, then this node. A case-insensitive substring match marks the
        /// node, so "ab" marks a node with Text "Tab", because IndexOf returns 1. Null or empty
        /// text unmarks the whole subtree.
        /// </summary>
        public virtual void Mark(string text)
        {
            foreach (var node in this.Nodes)
                node.Mark(text);

            this.IsMarked = !string.IsNullOrEmpty(text) && this.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) > -1;
        }

        /// <summary>
        /// Does nothing by default.
        /// </summary>
        public virtual void Refresh()
        {
            return;
        }

        /// <summary>
        /// Only expands the ancestors, through the upward IsExpanded cascade. It does not change
        /// IsVisible.
        /// </summary>
        public void InsureVisible()
        {
            this.ExpandToParent();
        }
    }
}
