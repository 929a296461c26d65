using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Mobile.Utilities;
using Components.Collection;
using Data.Reporting;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Events.Common;
using Infrastructure.Events.Tree;
using Infrastructure.Interfaces;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Presentation.ValueConverters;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.ViewModels;
using Common.Resources.Properties;
using TableExport.Config;
using WPFComponents.ViewModels.Timeline;
using Common.Resources;

using Presentation.ProjectTree.Reports;


namespace Presentation.ViewModels.Tree
{
    /// <summary>
    /// This class represent the base of a tree item in the main tree
    /// </summary>
    public class BaseNode : BaseViewModel, IComparable, IDataContent, ITreeNode
    {
        #region data

        /// <summary>
        /// Holds the default image.
        /// </summary>
        protected const string UnknownImage = "pack://application:,,,/Presentation;component/Resources/Images/Tree/Unknown.png";

        /// <summary>
        /// Shared empty list that derived nodes can hand out when they have no menu entries, so no
        /// new list is built per call.
        /// </summary>
        protected readonly ReadOnlyCollection<ContextMenuItemVM> EmptyMenuItems = new ReadOnlyCollection<ContextMenuItemVM>(new List<ContextMenuItemVM>());

        /// <summary>
        /// Characters stripped from both ends of a title, so whitespace and trailing nulls from
        /// extracted data never reach the display.
        /// </summary>
        private static readonly char[] CharsToTrim = { ' ', '\0', '\r', '\n', '\t' };

        /// <summary>
        /// The Event aggregator for the class
        /// </summary>
        private readonly static IEventAggregator _eventAggregator;

        /// <summary>
        /// Empty Guid
        /// </summary>
        protected readonly static Guid EmptyId = Guid.Empty;

        /// <summary>
        /// Holds the title of the node.
        /// </summary>
        private string _title;

        /// <summary>
        /// Holds the child nodes of the current node.
        /// </summary>
        private BulkObservableCollection<ITreeNode> _nodes;

        /// <summary>
        /// Holds a value that indicates whether the node is expanded.
        /// </summary>
        private bool _isExpanded;

        /// <summary>
        /// Holds a value that indicates whether the node is enabled.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// Holds the project ID
        /// </summary>
        private Guid _projectId;

        /// <summary>
        /// Holds a value indicating whether the node is selected.
        /// </summary>
        private bool _isSelected;

        private bool _isCountVisible;

        /// <summary>
        /// Holds the parent of this node
        /// </summary>
        private ITreeNode _parent;

        private string _toolTip;

        /// <summary>
        /// Indicates whether the node has no child nodes.
        /// </summary>
        private bool _isEmpty;

        private string _image;

        private TreeNodeCategories _nodeCategory;

        private BulkObservableCollection<ContextMenuItemVM> _menuItems;

        #endregion

        #region constructors

        /// <summary>
        /// Class static constructor
        /// </summary>
        static BaseNode()
        {
            // Resolved once for all nodes; every node publishes its tree events through this
            // single aggregator.
            _eventAggregator = ServiceManager.Get<IEventAggregator>();

            // Failing here makes the type initializer throw, so no node of any kind can be created
            // without an event aggregator registered first.
            if (_eventAggregator == null)
            {
                throw new ArgumentException("IEventAggregator is missing");
            }        
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseNode"/> class.
        /// </summary>
        /// <param name="projectId">The current project id</param>
        /// <param name="data">The corresponding domain data.</param>
        /// <param name="parent">The parent node.</param>
        /// <param name="title">The title, optionally a localized title for the node.</param>
        /// <param name="image">The default image, optionally custom image path.</param>
        public BaseNode(Guid projectId, object data = null, ITreeNode parent = null, string title = null, string image = null)
        {
            // Captured so that later change notifications raised from other threads can be sent
            // back to the thread that built the node.
            Dispatcher = Dispatcher.CurrentDispatcher;
            Image = string.IsNullOrWhiteSpace(image) ? UnknownImage : image;
            NodeCategory = TreeNodeCategories.None;
            Parent = parent;
            IsEnabled = true;
            ProjectId = projectId;
            LocalizedName = title;
            // LocalizedName keeps the title as given, while Title is trimmed and never null.
            SetTitle(title);            
            Nodes = new BulkObservableCollection<ITreeNode>();                      

            ContextMenuIsOpeningCommand = new WPFComponents.Utils.MVVM.ActionCommand<WPFComponents.Utils.MenuEventArgs>(ContextMenuIsOpeningCommandExecute);
            // Subscribed before any child is added so that IsEmpty and Count stay in step with
            // every later change to Nodes.
            Nodes.CollectionChanged += Nodes_CollectionChanged;           
            MouseDoubleClickCommand = new DelegateCommand<MouseButtonEventArgs>(MouseDoubleClickCommandExecute);
            KeyDownCommand = new DelegateCommand<KeyEventArgs>(KeyDownCommandExecute);
            OpenCommand = new DelegateCommand(OpenCommandExecute);
            ToggleExpandCommand = new DelegateCommand(() => IsExpanded = !IsExpanded);
            MenuItems = new BulkObservableCollection<ContextMenuItemVM>();
            Id = Guid.NewGuid();
            // Setting null here raises no change notification, because the field is already null.
            ToolTip = null;

            Data = data;
            IsCountVisible = false;

            // When the data reports its own changes, derived nodes react to them through
            // OnDataPropertyChanged.
            INotifyPropertyChanged notifyData = Data as INotifyPropertyChanged;

            if (notifyData != null)
            {
                notifyData.PropertyChanged += OnDataPropertyChanged;
            }
        }        

        #endregion

        #region protected properties

        /// <summary>
        /// The dispatcher of the thread that constructed the node, used by OnPropertyChangedSync.
        /// </summary>
        protected Dispatcher Dispatcher { get; private set; }

        protected IEventAggregator EventAggregator
        {
            get { return _eventAggregator; }
        }

        #endregion
               
        #region Data

         /// <summary>
        /// Gets the domain data.
        /// </summary>
        public object Data { get; private set; }

        #endregion

        #region ITreeNode

        #region ITreeNode::Parent

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        public ITreeNode Parent
        {
            get { return _parent; }
            set
            {
                if (_parent != value)
                {
                    _parent = value;

                    OnPropertyChanged("Parent");
                }
            }
        }
        #endregion

        #region localized title

        /// <summary>
        /// Gets the node localized title.
        /// </summary>
        public string LocalizedName { get; protected set; }

        #endregion

        #region ProjectId

        public Guid ProjectId
        {
            get
            {
                return _projectId;
            }
            set
            {
                if (_projectId != value)
                {
                    _projectId = value;
                    OnPropertyChanged("ProjectId");
                }
            }
        }

        #endregion

        #region ITreeNode::Title

        /// <summary>
        /// Gets or sets the node title.
        /// </summary>
        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                if (this._title != value)
                {
                    this._title = value;
                    this.OnPropertyChanged("Title");
                }
            }
        }

        #endregion

        #region ITreeNode::ToolTip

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

        #endregion

        #region ITreeNode::IsExpanded

        /// <summary>
        /// Gets or sets a value indicating whether the node is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");                    
                }
            }
        }

        #endregion

        #region ITreeNode::IsSelected

        /// <summary>
        /// Gets or sets whether the current node is selected
        /// </summary>
        public bool IsSelected
        {
            get { return this._isSelected; }
            set
            {
                if (this._isSelected != value)
                {
                    this._isSelected = value;
                    OnPropertyChanged("IsSelected");
                    // Called only when the value actually changes, so each selection or
                    // deselection publishes one selection event.
                    SelectedChanged();
                }
            }
        }

        #endregion

        #region ITreeNode::IsEnabled

        /// <summary>
        /// Gets or sets a value indicating whether the node is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        #endregion

        #region ITreeNode::Count

        /// <summary>
        /// The number of direct children only, not of all descendants.
        /// </summary>
        public virtual int Count
        {
            get { return Nodes.Count; }
        }

        #endregion
        
        #region Nodes

        IList<ITreeNode> ITreeNode.Nodes
        {
            get { return Nodes; }
        }

        /// <summary>
        /// Gets the list of child nodes.
        /// </summary>
        public BulkObservableCollection<ITreeNode> Nodes
        {
            get { return this._nodes; }
            private set
            {
                if (this._nodes != value)
                {
                    this._nodes = value;
                    // IsEmpty is set from the new collection here, because its CollectionChanged
                    // handler only covers changes made after it is subscribed.
                    IsEmpty = this._nodes.Count == 0;
                    OnPropertyChanged("Nodes");
                    OnPropertyChanged("Count");
                }
            }
        }

        #endregion

        #region To be implemented commands in the concrete class
                
        public ICommand ToggleExpandCommand { get; protected set; }

        public ICommand ContextMenuIsOpeningCommand { get; protected set; }

        public ICommand MouseDoubleClickCommand { get; protected set; }

        public ICommand KeyDownCommand { get; protected set; }

        #endregion

        #region ITreeNode::NodeCategory

        public TreeNodeCategories NodeCategory
        {
            get
            {
                return _nodeCategory;
            }
            protected set
            {
                if (_nodeCategory != value)
                {
                    _nodeCategory = value;
                    OnPropertyChanged("NodeCategory");
                }
            }
        }

        #endregion

        #region ITreeNode::Image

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

        #endregion

        #region ITreeNode::Id
        public Guid Id { get; protected set; }
        #endregion

        #region ITreeNode::CanBeOpened
        /// <summary>
        /// Gets a value indicating if the node can be opened (i.e. shows its contents on data area)
        /// </summary>
        public virtual bool CanBeOpened
        {
            get
            {
                // By default a node opens only when it has children; derived nodes with content of
                // their own override this.
                return this.Count > 0;
            }
        }
        #endregion

        #region ITreeNode::IsEmpty

        /// <summary>
        /// Gets or sets a value indicating whether this node has no child nodes
        /// </summary>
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

        #endregion

        #region ITreeNode::IsCountVisible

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

        #endregion

        #region ITreeNode::AutomationId
        public virtual string AutomationId
        {
            // Built from the runtime type and title, so it changes whenever the title changes, and
            // two siblings of the same type with the same title share it.
            get { return "TreeNode_" + this.GetType() + "_" + Title; }
        }
        #endregion

        #region OpenCommand

        /// <summary>
        /// Gets a delegate command for opening the node's contents
        /// </summary>
        protected ICommand OpenCommand
        {
            get;
            set;
        }

        #endregion

        #region ITreeNode::MenuItems

        public virtual BulkObservableCollection<ContextMenuItemVM> MenuItems
        {
            get
            {
                // The menu is filled lazily on first read; the constructor's assignment means this
                // branch runs only if the field is null again.
                if (_menuItems == null)
                {
                    MenuItems = new BulkObservableCollection<ContextMenuItemVM>();
                    RefreshMenuItems();
                }
                return _menuItems;
            }
            private set { _menuItems = value; }
        }

        #endregion
        #endregion

        #region private methods

        /// <summary>
        /// Sets the title by supplied string; if empty sets the title to an empty string
        /// </summary>
        /// <param name="title">The title to be set</param>
        private void SetTitle(string title)
        {
            if (!string.IsNullOrWhiteSpace(title))
            {
                // For example, "  Calls\0\r\n" becomes "Calls".
                Title = title.Trim(CharsToTrim);
            }
            else
            {
                Title = string.Empty;
            }
        }


        #endregion

        #region ITreeNode::GetNode

        /// <summary>
        /// Gets the corresponding tree node for the supplied data.
        /// </summary>
        /// <param name="data">The data which is associated with the tree node.</param>
        /// <returns>The corresponding tree node or null if not found.</returns>
        public ITreeNode GetNode(object data)
        {
            // Matched by reference on Data, checking this node first and then children depth
            // first, so the first match in pre-order wins.
            if (this.Data == data)
            {
                return this;
            }

            for (int i = 0; i < this.Nodes.Count; i++)
            {
                ITreeNode result = Nodes[i].GetNode(data);

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        #endregion

        #region ITreeNode::Select

        /// <summary>
        /// Selects this node and its ascendents.
        /// </summary>
        public void Select()
        {
            // Ancestors are collected root first so that each one is expanded before its child is
            // expanded and selected.
            ITreeNode ancestor = this;
            var ancestors = new List<ITreeNode>();

            while (ancestor.Parent != null)
            {
                ancestor = ancestor.Parent;
                ancestors.Insert(0, ancestor);
            }

            foreach (var node in ancestors)
            {
                node.IsExpanded = true;
                node.IsSelected = true;
            }

            // Each ancestor is selected too, so a selection event is published for every ancestor
            // whose state changes and then for this node last.
            IsSelected = true;
        }

        #endregion    

        #region open command

        /// <summary>
        /// Executes the "open tree node" command
        /// </summary>
        private void OpenCommandExecute()
        {
            EventAggregator.GetEvent<MainTreeOpenEvent>().Publish(new TreeEventArgs(this));
        }

        #endregion

        #region virtual methods

        protected virtual void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {                                   
        }

        #endregion

        #region GetDataContents

        public virtual IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            yield break;
        }

        #endregion

        #region Events

        protected virtual void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // This handler can run off the UI thread, so Count is raised through the node's
            // dispatcher.
            IsEmpty = Count == 0;
            OnPropertyChangedSync("Count");         
        }       

        private void MouseDoubleClickCommandExecute(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Double-click opens only on the left button and only when the node can be opened.
                if (CanBeOpened)
                {
                    OnMouseDoubleClick(e);
                }
            }
        }

        private void KeyDownCommandExecute(KeyEventArgs e)
        {
            // Any key reaches OnKeydown only while the node can be opened; the default reacts to
            // Return alone.
            if (CanBeOpened)
            {
                OnKeydown(e);
            }
        }

        protected virtual void OnKeydown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marked handled so the key is not also processed by the tree control.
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
            _eventAggregator.GetEvent<MainTreeOpenEvent>().Publish(new TreeEventArgs(this));
        }       

        /// <summary>
        /// Opens this node
        /// </summary>
        public virtual void Open()
        {
            if (CanBeOpened) 
            {
                OnOpen();
            }
        }
        #endregion

        private void ContextMenuIsOpeningCommandExecute(MenuEventArgs args)
        {
            // Right-clicking selects the node first, so the opening menu and the selection refer
            // to the same node.
            IsSelected = true;

            ContextMenuIsOpening(args);
        }

        protected virtual void RefreshMenuItems()
        {
            // Clear and Add run inside a bulk operation so that bindings see one refresh instead
            // of one per change.
            MenuItems.BeginBulkOperation();
            MenuItems.Clear();

            if (CanBeOpened)
            {
                MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("GlobalOpen"), OpenCommand, null));
            }

            MenuItems.EndBulkOperation();
        }

        protected virtual void ContextMenuIsOpening(MenuEventArgs args)
        {
            // Items are rebuilt on every opening because CanBeOpened may have changed since the
            // last one.
            RefreshMenuItems();
            args.MenuItems.AddRange(MenuItems);
        }

        #region Protected Methods

        protected virtual void SelectedChanged()
        {
            EventAggregator.GetEvent<MainTreeSelectionChangedEvent>().Publish(new TreeEventArgs(this));
        }
       
        #endregion

        #region IDataContent

        /// <summary>
        /// Gets the title of the data content.
        /// </summary>
        public virtual string DataContentTitle
        {
            get { return Title; }
        }

        protected void OnPropertyChangedSync(string propertyName)
        {
            // Raised directly on the owning thread; from any other thread it is queued and runs
            // later, not before this method returns.
            if (Dispatcher.Thread == Thread.CurrentThread)
            {
                OnPropertyChanged(propertyName);
            }
            else
            {
                Dispatcher.BeginInvoke(new Action<string>(OnPropertyChanged), propertyName);
            }
        }

        #endregion IDataContent

        #region IComparable Members

        /// <summary>
        /// Compares the title of the specified node (obj) to the title of the object
        /// </summary>
        /// <param name="obj">The object to be compared with the node instance</param>
        /// <returns>See Microsoft comparators documentation</returns>
        public virtual int CompareTo(object obj)
        {
            // Anything that is not a BaseNode, including null, sorts before this node.
            BaseNode other = obj as BaseNode;

            if (other == null)
            {
                return -1;
            }

            // A culture-sensitive comparison of titles that is case aware.
            return string.Compare(Title, other.Title);
        }

        #endregion

        #region ITreeNode::ExpandAll

        /// <summary>
        /// Recursively expands a node and its descendants
        /// </summary>
        public virtual void ExpandAll()
        {
            IsExpanded = true;
            for (int i = 0; i < Nodes.Count; i++)
            {
                Nodes[i].ExpandAll();
            }
        }

        #endregion

        #region ITreeNode::CollapseAll
        /// <summary>
        /// Recursively collapses a node and its descendants
        /// </summary>
        public virtual void CollapseAll()
        {
            IsExpanded = false;
            for (int i = 0; i < Nodes.Count; i++)
            {
                Nodes[i].CollapseAll();
            }
        }
        #endregion

        #region ITreeNode::ExpendToNode

        /// <summary>
        /// Expends the parent nodes recursively until reaching tree root node.
        /// </summary>
        public virtual void ExpendToNode()
        {
            // Only the ancestors are expanded; this node keeps its own expanded state.
            if (Parent != null)
            {
                Parent.IsExpanded = true;
                Parent.ExpendToNode();
            }
        }

        #endregion
        public virtual string Name
        {
            get { return string.Empty; }
        }
    }
}
