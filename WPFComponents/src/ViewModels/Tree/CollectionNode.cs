/*
 * Turns an IList into child tree nodes. Assigning Collection subscribes to the list's change
 * notifications, and each change is marshalled to the node's dispatcher thread when needed. Add,
 * Remove, Replace and Reset are translated into subclass OnAddItem and OnRemoveItem calls inside
 * one bulk operation on Nodes. Subclasses choose what node an item becomes, and AddNode appends it
 * or inserts it by title order, using plain or natural comparison. CollectionNode only mirrors the
 * list's size. ManualEvidenceCategoryNode sorts evidence into Video and Image group nodes that it
 * creates on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using Common.Infrastructure.Extensions;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;

namespace WPFComponents.ViewModels.Tree
{
    public abstract class BaseCollectionNode : BaseNode, IComparer<ITreeNode>
    {
        private IList _collection;

        /// <summary>
        /// Marks whether natural comparison should be used for sorting
        /// </summary>
        public bool IsNaturalSort { get; set; }

        /// <summary>
        /// Replacing the list first unsubscribes from the old one. Assigning the same instance does
        /// nothing, which avoids a second subscription. A null value is accepted and is not
        /// subscribed.
        /// </summary>
        protected IList Collection
        {
            get { return _collection; }
            set
            {
                if (_collection != value)
                {
                    if (_collection != null)
                        UnregisterCollectionChanged();

                    _collection = value;
                    
                    RegisterCollectionChanged();
                    OnPropertyChanged("Collection");
                }
            }
        }

        /// <summary>
        /// True by default from the constructor; when false, change events are processed on
        /// whichever thread raised them.
        /// </summary>
        protected bool SyncNewItems { get; set; }
        /// <summary>
        /// Must be set before the first AddNode for binary-search insertion to keep Nodes in order.
        /// </summary>
        protected bool KeepNodesSorted { get; set; }
        /// <summary>
        /// Chooses BeginInvoke, where the raising thread continues at once, over Invoke, where it
        /// blocks until the node has processed the change.
        /// </summary>
        protected bool IsAsync { get; set; }

        public override int Count
        {
            get { return Nodes.Count; }
        }

        protected BaseCollectionNode(Guid projectId, object data, ITreeNode parent, string title = null, string image = null)
            : base(projectId, data, parent, title, image)
        {
            SyncNewItems = true;
        }

        protected abstract bool OnAddItem(object newItem);

        protected virtual void RegisterCollectionChanged()
        {
            var notify = Collection as INotifyCollectionChanged;
            if (notify != null)
            {
                notify.CollectionChanged += Collection_CollectionChanged;
            }
        }

        protected virtual void UnregisterCollectionChanged()
        {
            var notify = Collection as INotifyCollectionChanged;
            if (notify != null)
            {
                notify.CollectionChanged -= Collection_CollectionChanged;
            }
        }

        protected virtual void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (SyncNewItems && Dispatcher.Thread != Thread.CurrentThread)
            {
                if (IsAsync)
                    Dispatcher.BeginInvoke(new Action<NotifyCollectionChangedEventArgs>(OnCollectionChanged), e);
                else
                    Dispatcher.Invoke(new Action<NotifyCollectionChangedEventArgs>(OnCollectionChanged), e);
            }
            else
            {
                OnCollectionChanged(e);
            }
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            bool hasChanged = false;
            // Nodes is null after disposal, and a change queued by BeginInvoke can still run then,
            // so it is ignored.
            if (Nodes == null)
            {
                return;
            }


            try
            {
                // The finally block ends the bulk operation even if a subclass's OnAddItem or
                // OnRemoveItem throws.
                Nodes.BeginBulkOperation();

                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (var newItem in e.NewItems)
                        {
                            if (OnAddItem(newItem))
                                hasChanged = true;
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (var oldItem in e.OldItems)
                        {
                            if (OnRemoveItem(oldItem))
                                hasChanged = true;
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        // Replace adds the new items before removing the old ones.
                        foreach (var newItem in e.NewItems)
                        {
                            if (OnAddItem(newItem))
                                hasChanged = true;
                        }
                        foreach (var oldItem in e.OldItems)
                        {
                            if (OnRemoveItem(oldItem))
                                hasChanged = true;
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // Reset discards all child nodes and rebuilds them from the current
                        // contents of Collection; BeforeReset and AfterReset let subclasses reset
                        // their own state around it.
                        BeforeReset();
                        Nodes.Clear();
                        if (Collection != null)
                        {
                            foreach (var collectionItem in Collection)
                            {
                                if (OnAddItem(collectionItem))
                                    hasChanged = true;
                            }
                        }
                        AfterReset();

                        break;
                }
            }
            finally
            {
                Nodes.EndBulkOperation();
            }
            // Count is announced only when a handler reported a change, while IsEmpty is
            // recomputed every time.
            if (hasChanged)
                OnPropertyChanged("Count");

            RefreshIsEmpty();
        }

        protected virtual void RefreshIsEmpty()
        {
            IsEmpty = Count == 0;
        }

        protected virtual void AfterReset() { }

        protected virtual void BeforeReset() { }

        public override string DataContentTitle
        {
            // With IsCountVisible, a title of Photos and 12 items gives "Photos (12)".
            get { return IsCountVisible ? string.Format("{0} ({1})", Title, Count) : base.DataContentTitle; }
        }

        /// <summary>
        /// Split titles for natural sorting, keyed by title; entries stay until disposal, so each
        /// distinct title seen adds one entry.
        /// </summary>
        Dictionary<string, string[]> _sortingTable = new Dictionary<string, string[]>();
        protected void AddSortedNode(ITreeNode newNode)
        {
            // Nodes must already be in this comparer's order. A negative result is taken as the
            // complement of the insertion point. With titles A and C, inserting B gives ~1, so B
            // goes at index 1. An equal title is inserted at the found index, ahead of that match.
            var index = Nodes.BinarySearch(newNode, this);
            if (index >= 0)
                Nodes.Insert(index, newNode);
            else
                Nodes.Insert(~index, newNode);
        }

        protected void AddNode(ITreeNode newNode)
        {
            if (KeepNodesSorted)
            {
                AddSortedNode(newNode);
            }
            else
            {
                Nodes.Add(newNode);
            }
        }

        protected virtual bool OnRemoveItem(object oldItem)
        {
            for (int i = 0; i < Nodes.Count; i++)
            {
                // Matches by reference on Data and removes only the first such node; returns false
                // if none matches.
                if (Nodes[i].Data == oldItem)
                {
                    Nodes.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public virtual int Compare(ITreeNode x, ITreeNode y)
        {
            // Plain comparison is culture-sensitive text order, so Item10 sorts before Item2;
            // natural sort puts Item2 first.
            if (IsNaturalSort)
            {
                return NaturalSortComparer(x, y);
            }
            else
            {
                return string.Compare(x.Title, y.Title);
            }
        }

        private int NaturalSortComparer(ITreeNode nodeX, ITreeNode nodeY)
        {
            if (nodeX == nodeY)
            {
                return 0;
            }

            var valueX = nodeX.Title;
            var valueY = nodeY.Title;

            string[] partsX;
            if (!_sortingTable.TryGetValue(valueX, out partsX))
            {
                // Spaces are removed, and the capturing group keeps the digit runs as parts. Item2
                // becomes Item, 2 and a trailing empty string; Item10 becomes Item, 10 and an
                // empty string.
                partsX = System.Text.RegularExpressions.Regex.Split(valueX.Replace(" ", ""), "([0-9]+)"); ;
                _sortingTable.Add(valueX, partsX);
            }
           
            string[] partsY;
            if (!_sortingTable.TryGetValue(valueY, out partsY))
            {
                partsY = System.Text.RegularExpressions.Regex.Split(valueY.Replace(" ", ""), "([0-9]+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                _sortingTable.Add(valueY, partsY);
            }

            // The first differing part decides: in the example, index 1 compares 2 with 10
            // numerically and gives a negative result. If all shared parts match, the title with
            // fewer parts sorts first. Titles that differ only in spaces compare equal.
            for (int i = 0; i < partsX.Length && i < partsY.Length; i++)
            {
                if (partsX[i] != partsY[i])
                {
                    return PartCompare(partsX[i], partsY[i]);
                }
            }
            return partsX.Length - partsY.Length;
        }

        private static int PartCompare(string left, string right)
        {
            int x, y;
            // Numeric comparison applies only when both parts parse as int. Otherwise the parts
            // are compared as culture-sensitive text, and this includes digit runs too long for
            // int.
            if (!int.TryParse(left, out x))
                return left.CompareTo(right);
           
            if (!int.TryParse(right, out y))
                return left.CompareTo(right);

            return x.CompareTo(y);
        }

        protected override void OnDispose(bool disposing)
        {
            if (IsDisposed)
                return;

            if (disposing)
            {
                // Unsubscribes and drops the list and cache before the base disposes the children;
                // the IsDisposed guard makes a repeat call a no-op.
                UnregisterCollectionChanged();
                _collection = null;
                _sortingTable.Clear();
                _sortingTable = null;
            }

            base.OnDispose(disposing);
        }
    }
    

    public class CollectionNode : BaseCollectionNode
    {
        public CollectionNode(Guid projectId, IList collection, BaseNode parent, string title, string image = null)
            : base(projectId, collection, parent, title, image)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            // The same list serves as Data and as Collection, so GetNode with this list finds this
            // node.
            Collection = collection;
            IsCountVisible = true;

            Initialize();
        }

        private void Initialize()
        {
            RefreshIsEmpty();
        }

        public override int Count
        {
            // Reports the underlying list's size, not the number of child nodes.
            get { return Collection.Count; }
        }

        /// <summary>
        /// Creates no child node but reports a change. Every add or remove therefore raises Count
        /// and refreshes IsEmpty, while Nodes stays empty.
        /// </summary>
        protected override bool OnAddItem(object newItem)
        {
            return true;
        }

        protected override bool OnRemoveItem(object oldItem)
        {
            return true;
        }
    }

    public class ManualEvidenceCategoryNode : CollectionNode
    {
        private ITreeNode _imagesNode;
        private ITreeNode _videosNode;

        private System.Collections.ObjectModel.ObservableCollection<Data.Store.ManualEvidence> _images;
        private System.Collections.ObjectModel.ObservableCollection<Data.Store.ManualEvidence> _videos;

        public ManualEvidenceCategoryNode(Guid projectId, IList collection, BaseNode parent, string title, string image, Type modelType)
            : base(projectId, collection, parent, title, image)
        {
            // Set before any item is added so that the Image and Video group nodes are inserted in
            // title order.
            KeepNodesSorted = true;
            ModelType = modelType;

            // Existing items are grouped here because the base class reacts only to later
            // collection changes; each item must be a ManualEvidence, or the cast throws.
            foreach (var item in collection)
                OnAddItem(item);
        }

        protected override void BeforeReset()
        {
            // Cleared so that, after Nodes.Clear, the rebuild creates new group nodes rather than
            // adding to lists whose nodes are no longer in the tree.
            _imagesNode = null;
            _videosNode = null;
            _images = null;
            _videos = null;
        }

        protected override bool OnRemoveItem(object oldItem)
        {
            var evidence = (Data.Store.ManualEvidence) oldItem;
            // The item is removed from whichever group list holds it; a group node stays in the
            // tree even when its list becomes empty.
            if (_videos != null)
                _videos.Remove(evidence);
            if (_images != null)
                _images.Remove(evidence);
            return true;
        }

        public Type ModelType { get; private set; }

        protected override bool OnAddItem(object newItem)
        {
            var evidence = (Data.Store.ManualEvidence) newItem;
            // Only the exact, case-sensitive FileType Video goes to the video group; any other
            // value, including null, goes to the image group.
            if (evidence.FileType == "Video")
            {
                // check for video node
                if (_videosNode == null)
                {
                    _videos = new System.Collections.ObjectModel.ObservableCollection<Data.Store.ManualEvidence>();
                    // Created on first use with its own list, which receives this video and every
                    // later one.
                    _videosNode = new ManualEvidenceNode(ProjectId, _videos, this, "Video", "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/MediaVideo.png");
                    AddNode(_videosNode);
                }

                _videos.Add(evidence);
            }
            else
            {
                // check for image node
                if (_imagesNode == null)
                {
                    _images = new System.Collections.ObjectModel.ObservableCollection<Data.Store.ManualEvidence>();
                    _imagesNode = new ManualEvidenceNode(ProjectId, _images, this, "Image", "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/MediaImage.png");
                    AddNode(_imagesNode);
                }

                _images.Add(evidence);
            }

            return true;
        }
    }
}
