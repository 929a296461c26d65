/*
 * Tree view-model node for WPF. Each node holds a data object, a title, an image and an observable
 * list of child nodes. It exposes commands that the view binds for expanding, double-click,
 * key-down and context-menu opening. Opening a node publishes a tree-open event through one event
 * aggregator shared by all nodes, whether by double-click, Enter, the Open menu item or Open().
 * Selecting a node publishes a selection event. The creating thread's dispatcher is captured so
 * that notifications raised on other threads are marshalled back to it. Disposal walks the
 * subtree, then drops the node's data, children and parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Zalvetor.Common.Services.Infrastructure;
using Components.Collection;
using Common.Resources;
using Infrastructure;
using Infrastructure.Events.Tree;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using WPFComponents.Services.StatusBar;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ViewModels.Tree
{
    public class BaseNode : BaseViewModel, IComparable, IDataContent, ITreeNode, IDisposable
    {
        protected const string UnknownImage = "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/EmptyImage.png";
        /// <summary>
        /// Characters stripped from both ends of a title by SetTitle, e.g. "  Docs\r\n" becomes
        /// "Docs".
        /// </summary>
        private static readonly char[] CharsToTrim = new[] { ' ', '\0', '\r', '\n', '\t' };
        /// <summary>
        /// Resolved once by the static constructor and shared by every node, so all nodes publish
        /// on the same aggregator.
        /// </summary>
        private static readonly IEventAggregator _eventAggregator;
        protected static readonly Guid EmptyId = Guid.Empty;

        private string _title;
        private BulkObservableCollection<ITreeNode> _nodes;
        private bool _isExpanded;
        private bool _isEnabled;
        private Guid _projectId;
        private bool _isSelected;
        private bool _isCountVisible;
        private ITreeNode _parent;
        private string _toolTip;
        private bool _isEmpty;
        private string _image;
        private TreeNodeCategories _nodeCategory;
        private BulkObservableCollection<ContextMenuItemVM> _menuItems;
        /// <summary>
        /// Kept as an int holding 0 or 1 so that IsDisposed can be written with
        /// Interlocked.Exchange.
        /// </summary>
        private int _isDisposed;
        private bool _isMainNode;

        /// <summary>
        /// Shared empty read-only list available to derived nodes that have no menu entries.
        /// </summary>
        protected readonly System.Collections.ObjectModel.ReadOnlyCollection<ContextMenuItemVM> EmptyMenuItems = new System.Collections.ObjectModel.ReadOnlyCollection<ContextMenuItemVM>(new List<ContextMenuItemVM>());

        static BaseNode()
        {
            // A failure here is thrown from a static constructor, so it surfaces as
            // TypeInitializationException and leaves BaseNode and every subclass unusable for the
            // rest of the process.
            _eventAggregator = ServiceManager.Get<IEventAggregator>();
            if (_eventAggregator == null)
            {
                throw new ArgumentException("IEventAggregator is missing");
            }
        }

        public BaseNode(Guid projectId, object data = null, ITreeNode parent = null, string title = null, string image = null)
        {
            // Captured first, on the thread that builds the node; OnPropertyChangedSync and the
            // derived collection handlers compare against this dispatcher's thread to decide
            // whether to marshal.
            Dispatcher = Dispatcher.CurrentDispatcher;
            // A null or whitespace image falls back to the placeholder image.
            Image = string.IsNullOrWhiteSpace(image) ? UnknownImage : image;
            NodeCategory = TreeNodeCategories.Unknown;
            Parent = parent;
            IsEnabled = true;
            ProjectId = projectId;
            // LocalizedName keeps the title exactly as given, while SetTitle stores a trimmed copy
            // in Title.
            LocalizedName = title;
            SetTitle(title);
            Nodes = new BulkObservableCollection<ITreeNode>();
            ContextMenuIsOpeningCommand = new ActionCommand<MenuEventArgs>(ContextMenuIsOpeningCommandExecute);
            // Subscribed right after Nodes is created so that every later add or remove updates
            // IsEmpty and raises Count.
            Nodes.CollectionChanged += Nodes_CollectionChanged;
            MouseDoubleClickCommand = new DelegateCommand<MouseButtonEventArgs>(MouseDoubleClickCommandExecute);
            KeyDownCommand = new DelegateCommand<KeyEventArgs>(KeyDownCommandExecute);
            OpenCommand = new DelegateCommand(OpenCommandExecute, OpenCommandCanExecute);
            ToggleExpandCommand = new DelegateCommand(() =>
                {
                    IsExpanded = !IsExpanded;
                });
            MenuItems = new BulkObservableCollection<ContextMenuItemVM>();
            Id = Guid.NewGuid();
            ToolTip = null;
            // If Data implements INotifyPropertyChanged, its changes reach OnDataPropertyChanged,
            // which does nothing unless overridden.
            Data = data;
            IsCountVisible = false;

            var notify = Data as INotifyPropertyChanged;
            if (notify != null)
            {
                notify.PropertyChanged += OnDataPropertyChanged;
            }
        }

        protected Dispatcher Dispatcher { get; private set; }
        protected IEventAggregator EventAggregator
        {
            get { return _eventAggregator; }
        }

        public object Data { get; private set; }

        public ITreeNode Parent
        {
            get { return _parent; }
            set
            {
                if (_parent == value)
                    return;
                _parent = value;
                OnPropertyChanged("Parent");
            }
        }

        public string LocalizedName { get; protected set; }

        public Guid ProjectId
        {
            get { return _projectId; }
            set
            {
                if (_projectId != value)
                {
                    _projectId = value;
                    OnPropertyChanged("ProjectId");
                }
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                if (_toolTip != value)
                {
                    _toolTip = value;
                    OnPropertyChanged("ToolTip");
                }
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                    // SelectedChanged runs only when the node becomes selected, not when it is
                    // deselected.
                    if (IsSelected)
                    {
                        SelectedChanged();
                    }
                }
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public virtual int Count
        {
            // Count follows Nodes and is announced from Nodes_CollectionChanged; it must not be
            // read after disposal, when Nodes is null.
            get { return Nodes.Count; }
        }

        IList<ITreeNode> ITreeNode.Nodes { get { return Nodes; } }

        public BulkObservableCollection<ITreeNode> Nodes
        {
            get { return _nodes; }
            private set
            {
                if (_nodes != value)
                {
                    _nodes = value;
                    // The setter is private and called only from the constructor, so IsEmpty
                    // starts true for the new empty list.
                    IsEmpty = _nodes.Count == 0;
                    OnPropertyChanged("Nodes");
                    OnPropertyChanged("Count");
                }
            }
        }

        public ICommand ToggleExpandCommand { get; protected set; }
        public ICommand ContextMenuIsOpeningCommand { get; protected set; }
        public ICommand MouseDoubleClickCommand { get; protected set; }
        public ICommand KeyDownCommand { get; protected set; }

        public TreeNodeCategories NodeCategory
        {
            get { return _nodeCategory; }
            protected set
            {
                if (_nodeCategory != value)
                {
                    _nodeCategory = value;
                    OnPropertyChanged("NodeCategory");
                }
            }
        }

        public string Image
        {
            get { return _image; }
            protected set
            {
                if (_image != value)
                {
                    _image = value;
                    OnPropertyChanged("Image");
                }
            }
        }

        public Guid Id { get; protected set; }

        public virtual bool CanBeOpened
        {
            // By default a node can be opened only when it has children; this gates the Open
            // command, double-click, Enter and the Open menu item.
            get { return Count > 0; }
        }

        public virtual bool CanBeViewed
        {
            get { return true; }
        }

        public virtual bool IsEmpty
        {
            get { return _isEmpty; }
            set
            {
                if (_isEmpty != value)
                {
                    _isEmpty = value;
                    OnPropertyChanged("IsEmpty");
                }
            }
        }

        public bool IsCountVisible
        {
            get { return _isCountVisible; }
            set
            {
                if (_isCountVisible != value)
                {
                    _isCountVisible = value;
                    OnPropertyChanged("IsCountVisible");
                }
            }
        }

        public virtual string AutomationId
        {
            // Built from the full type name and the trimmed title, e.g. a CarvingNode titled Docs
            // gives TreeNode_WPFComponents.ViewModels.Tree.CarvingNode_Docs.
            get { return "TreeNode_" + GetType() + "_" + Title; }
        }

        protected ICommand OpenCommand { get; set; }

        private void SetTitle(string title)
        {
            if (!string.IsNullOrWhiteSpace(title))
            {
                Title = title.Trim(CharsToTrim);
            }
            else
            {
                Title = string.Empty;
            }
        }

        public virtual BulkObservableCollection<ContextMenuItemVM> MenuItems
        {
            get
            {
                // Builds and fills the list lazily when the backing field is null. The constructor
                // already assigns an empty list, so items normally appear only after
                // RefreshMenuItems runs, for example when the context menu opens.
                if (_menuItems == null)
                {
                    MenuItems = new BulkObservableCollection<ContextMenuItemVM>();
                    RefreshMenuItems();
                }

                return _menuItems;
            }
            private set { _menuItems = value; }
        }

        public bool IsDisposed
        {
            get { return _isDisposed == 1; }
            // Exchange makes the write atomic; the getter is a plain read.
            private set { System.Threading.Interlocked.Exchange(ref _isDisposed, value ? 1 : 0); }
        }

        public bool IsMainNode
        {
            get { return _isMainNode; }
            set
            {
                if (_isMainNode != value)
                {
                    _isMainNode = value;
                    OnPropertyChanged("IsMainNode");
                }
            }
        }

        public ITreeNode GetNode(object data)
        {
            // Compares by reference, as both sides are typed object. The first node whose Data is
            // the same instance wins, in a depth-first walk that visits each parent before its
            // children; null if none matches.
            if (Data == data)
                return this;

            for (int i = 0; i < Nodes.Count; i++)
            {
                var node = Nodes[i].GetNode(data);
                if (node != null)
                {
                    return node;
                }
            }

            return null;
        }

        public void Select()
        {
            var currentNode = (ITreeNode)this;
            // Inserting each parent at index 0 orders the list root first, so expansion proceeds
            // from the top of the tree down toward this node.
            var parentNodes = new List<ITreeNode>();
            while (currentNode.Parent != null)
            {
                currentNode = currentNode.Parent;
                parentNodes.Insert(0, currentNode);
            }

            foreach (var node in parentNodes)
            {
                node.IsExpanded = true;
                // Ancestors are marked selected as well as expanded, and this node is selected
                // last.
                node.IsSelected = true;
            }

            IsSelected = true;
        }

        protected virtual void OpenCommandExecute()
        {
            OnOpen();
        }

        protected virtual bool OpenCommandCanExecute()
        {
            return CanBeOpened;
        }

        /// <summary>
        /// Receives PropertyChanged events from Data when Data implements INotifyPropertyChanged;
        /// empty here.
        /// </summary>
        protected virtual void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public virtual IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            yield break;
        }

        /// <summary>
        /// Count is raised through OnPropertyChangedSync so that changes made off the dispatcher
        /// thread are announced on it; IsEmpty is set directly on the calling thread.
        /// </summary>
        protected virtual void Nodes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            IsEmpty = Count == 0;
            OnPropertyChangedSync("Count");
        }

        private void MouseDoubleClickCommandExecute(MouseButtonEventArgs e)
        {
            // Only a left-button double-click on an openable node opens it; other buttons leave
            // the event unhandled.
            if (e.ChangedButton == MouseButton.Left && CanBeOpened)
            {
                OnMouseDoubleClick(e);
            }
        }

        private void KeyDownCommandExecute(KeyEventArgs e)
        {
            if (CanBeOpened)
            {
                OnKeydown(e);
            }
        }

        protected virtual void OnKeydown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Marking the key handled stops Enter from being processed further by the view
                // once the node opens.
                e.Handled = true;
                OnOpen();
            }
        }

        protected virtual void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            e.Handled = true;
            OnOpen();
        }

        protected virtual void OnOpen()
        {
            // Subscribers to MainTreeOpenEvent receive this node in the TreeEventArgs.
            _eventAggregator.GetEvent<MainTreeOpenEvent>().Publish(new TreeEventArgs(this));
        }

        public virtual void Open()
        {
            // Unlike the command paths, opening in code also requires CanBeViewed.
            if (CanBeOpened && CanBeViewed)
            {
                OnOpen();
            }
        }

        private void ContextMenuIsOpeningCommandExecute(MenuEventArgs args)
        {
            // Selecting first publishes the selection event before the menu is rebuilt, so
            // right-clicking an unselected node makes it current.
            IsSelected = true;
            ContextMenuIsOpening(args);
        }

        protected void RefreshMenuItems()
        {
            // Clear and the re-adds run inside one bulk operation; a subclass's OnRefreshMenuItems
            // adds its entries between the two calls.
            MenuItems.BeginBulkOperation();
            MenuItems.Clear();
            OnRefreshMenuItems();
            MenuItems.EndBulkOperation();
        }

        protected virtual void OnRefreshMenuItems()
        {
            if (CanBeOpened)
            {
                // The Open entry reuses OpenCommand, whose CanExecute also checks CanBeOpened.
                MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("GlobalOpen"), OpenCommand));
            }
        }

        protected virtual void ContextMenuIsOpening(MenuEventArgs args)
        {
            RefreshMenuItems();
            args.MenuItems = MenuItems;
        }

        protected virtual void SelectedChanged()
        {
            // Clears the status bar message before publishing the selection event.
            StatusBarService.SetMessage(string.Empty);
            _eventAggregator.GetEvent<MainTreeSelectionChangedEvent>().Publish(new TreeEventArgs(this));
        }

        public virtual string DataContentTitle
        {
            get { return Title; }
        }

        protected void OnPropertyChangedSync(string propertyName)
        {
            // On the dispatcher thread the notification is raised at once. From any other thread
            // it is queued with BeginInvoke and raised later, without the caller waiting.
            if (Dispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                OnPropertyChanged(propertyName);
                return;
            }

            Dispatcher.BeginInvoke(new Action<string>(OnPropertyChanged), propertyName);
        }

        public virtual int CompareTo(object obj)
        {
            // Null or any object that is not a BaseNode gives -1, so this node sorts first.
            // Otherwise titles are compared with the culture-sensitive string.Compare.
            var node = obj as BaseNode;
            if (node == null)
            {
                return -1;
            }

            return string.Compare(Title, node.Title);
        }

        public virtual void ExpandAll()
        {
            IsExpanded = true;
            // Recurses through ITreeNode, so each child applies its own ExpandAll.
            for (int i = 0; i < Nodes.Count; i++)
            {
                Nodes[i].ExpandAll();
            }
        }

        public virtual void CollapseAll()
        {
            IsExpanded = false;
            for (int i = 0; i < Nodes.Count; i++)
            {
                Nodes[i].CollapseAll();
            }
        }

        public virtual void ExpendToNode()
        {
            // Expands every ancestor up to the root but not this node, so the node becomes visible
            // without its children being shown.
            if (Parent != null)
            {
                Parent.IsExpanded = true;
                Parent.ExpendToNode();
            }
        }

        public virtual IEnumerable<ITreeNode> GetCategoryNodes()
        {
            foreach (var node in Nodes)
            {
                // A child whose category is Unknown is skipped together with its whole subtree;
                // matching nodes are yielded before their descendants.
                if (node.NodeCategory != TreeNodeCategories.Unknown)
                {
                    yield return node;
                    foreach (var subNode in node.GetCategoryNodes())
                    {
                        yield return subNode;
                    }
                }
            }
        }

        public virtual string Name
        {
            get { return string.Empty; }
        }

        public void Dispose()
        {
            // Runs the managed cleanup path; a second Dispose is a no-op because OnDispose checks
            // IsDisposed.
            OnDispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void OnDispose(bool disposing)
        {
            if (IsDisposed)
                return;

            if (disposing)
            {
                // Each child must implement IDisposable or the cast throws; children are disposed
                // before the references below are dropped.
                for (int i = 0; i < Nodes.Count; i++)
                {
                    ((IDisposable)Nodes[i]).Dispose();
                }

                Data = null;
                // After this Nodes returns null, so members that read it, such as Count, GetNode
                // or ExpandAll, must not be used on a disposed node. OnCollectionChanged in
                // derived collection nodes checks for this case.
                _nodes = null;
                _parent = null;
            }

            IsDisposed = true;
        }
    }
}
