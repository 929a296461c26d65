using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;
using WPFComponents.Docking;

namespace WPFComponents.Core
{
    /// <summary>
    /// A view that hosts other views in the dock manager its subclass supplies (set DockManager
    /// before the first ShowView). Each shown view gets a content pane headed by its title: document
    /// views go to the tab group of the dock manager's document area (created when the dock manager
    /// has none), docked and floating views to a tab group at their edge. Closing a pane closes its
    /// view. The view whose pane is selected or focused last is the active one.
    /// </summary>
    public abstract class AbstractWorkItem<TController> : AbstractViewContent<TController>, IWorkItem
        where TController : class, IController
    {
        private readonly List<IViewContent> _views = new List<IViewContent>();
        private readonly Dictionary<IViewContent, ContentPane> _panes = new Dictionary<IViewContent, ContentPane>();
        private readonly Dictionary<InitialPaneLocation, TabGroupPane> _dockedGroups = new Dictionary<InitialPaneLocation, TabGroupPane>();
        private readonly ViewContentReadOnlyCollection _viewContents;
        private TabGroupPane _documentGroup;
        private IViewContent _activeViewContent;

        protected AbstractWorkItem()
        {
            _viewContents = new ViewContentReadOnlyCollection(_views);
        }

        /// <summary>
        /// The dock manager the views are placed in.
        /// </summary>
        public XamDockManager DockManager { get; set; }

        public IViewContent ActiveViewContent
        {
            get { return _activeViewContent; }
        }

        public ViewContentReadOnlyCollection ViewContents
        {
            get { return _viewContents; }
        }

        public void ShowView(IViewContent viewContent, ViewStyle viewStyle)
        {
            ShowView(viewContent, viewStyle, true);
        }

        /// <summary>
        /// canClose false leaves the pane without its close command, for the views a work item is
        /// made of.
        /// </summary>
        public void ShowView(IViewContent viewContent, ViewStyle viewStyle, bool canClose)
        {
            var state = viewStyle == ViewStyle.Floating ? DockingState.Float
                : viewStyle == ViewStyle.Docking ? DockingState.DockBottom : DockingState.Document;
            ShowView(viewContent, viewStyle, state, canClose);
        }

        /// <summary>
        /// A view already shown is made visible again and selected in its group.
        /// </summary>
        public void ShowView(IViewContent viewContent, ViewStyle viewStyle, DockingState dockingState, bool canClose = true)
        {
            ContentPane pane;
            if (_panes.TryGetValue(viewContent, out pane))
            {
                pane.Visibility = Visibility.Visible;
                SelectPane(pane);
                return;
            }

            pane = CreatePane(viewContent, canClose);
            if (viewStyle == ViewStyle.Document || dockingState == DockingState.Document)
            {
                GetDocumentGroup().Items.Add(pane);
            }
            else
            {
                GetDockedGroup(ToLocation(viewStyle, dockingState)).Items.Add(pane);
                if (dockingState == DockingState.Hidden)
                {
                    pane.Visibility = Visibility.Collapsed;
                }
            }
            SelectPane(pane);
        }

        /// <summary>
        /// Shows the view alone, filling the dock manager's document area, with no tab.
        /// </summary>
        public void ShowSingleView(IViewContent viewContent)
        {
            if (_panes.ContainsKey(viewContent))
            {
                return;
            }
            var pane = CreatePane(viewContent, false);
            DockManager.Content = pane;
            _documentGroup = null;
        }

        public void FocusView(IViewContent viewContent)
        {
            ContentPane pane;
            if (!_panes.TryGetValue(viewContent, out pane))
            {
                return;
            }
            pane.Visibility = Visibility.Visible;
            SelectPane(pane);
            pane.Focus();
            Activate(viewContent);
        }

        /// <summary>
        /// Takes the view out of its pane and out of this work item; it does not close the view
        /// (IViewContent.Close calls this).
        /// </summary>
        public void CloseView(IViewContent content)
        {
            ContentPane pane;
            if (!_panes.TryGetValue(content, out pane))
            {
                return;
            }
            _panes.Remove(content);
            _views.Remove(content);
            content.TitleChanged -= OnViewTitleChanged;
            pane.Closed -= OnPaneClosed;

            var group = ItemsControl.ItemsControlFromItemContainer(pane) ?? pane.Parent as ItemsControl;
            if (group != null)
            {
                group.Items.Remove(pane);
            }
            else if (DockManager != null && DockManager.Content == pane)
            {
                DockManager.Content = null;
            }
            pane.Content = null;

            if (_activeViewContent == content)
            {
                _activeViewContent = null;
            }
        }

        /// <summary>
        /// Closes the view whose Guid is given (a document's view carries the document's Guid);
        /// nothing happens when no view of this work item has it.
        /// </summary>
        public void CloseView(System.Guid guid)
        {
            var view = _views.FirstOrDefault(v => v.Guid == guid);
            if (view != null)
            {
                view.Close(true);
            }
        }

        public void CloseAllViews()
        {
            foreach (var view in _views.ToList())
            {
                view.Close(true);
            }
        }

        /// <summary>
        /// A view placed by hand in a pane of its own (not through ShowView) answers through that
        /// pane, or through itself when it has none.
        /// </summary>
        public bool GetVisibility(IViewContent viewContent)
        {
            var element = (UIElement)GetPane(viewContent) ?? viewContent as UIElement;
            return element != null && element.Visibility == Visibility.Visible;
        }

        public void SetVisibility(IViewContent viewContent, bool value)
        {
            var element = (UIElement)GetPane(viewContent) ?? viewContent as UIElement;
            if (element != null)
            {
                element.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The hosted views are closed before the work item itself.
        /// </summary>
        public override bool Close(bool force)
        {
            CloseAllViews();
            return base.Close(force);
        }

        private ContentPane CreatePane(IViewContent viewContent, bool canClose)
        {
            var pane = new ContentPane { Header = viewContent.Title, Content = viewContent };
            if (!canClose)
            {
                // Put before the pane's own binding, so the close command is never available.
                pane.CommandBindings.Insert(0, new CommandBinding(ApplicationCommands.Close, (s, e) => { },
                    (s, e) => { e.CanExecute = false; e.Handled = true; }));
            }
            pane.Closed += OnPaneClosed;
            viewContent.TitleChanged += OnViewTitleChanged;
            _panes.Add(viewContent, pane);
            _views.Add(viewContent);
            return pane;
        }

        private ContentPane GetPane(IViewContent viewContent)
        {
            ContentPane pane;
            if (_panes.TryGetValue(viewContent, out pane))
            {
                return pane;
            }
            var element = viewContent as FrameworkElement;
            while (element != null)
            {
                pane = element.Parent as ContentPane;
                if (pane != null)
                {
                    return pane;
                }
                element = element.Parent as FrameworkElement;
            }
            return null;
        }

        private TabGroupPane GetDocumentGroup()
        {
            if (_documentGroup != null)
            {
                return _documentGroup;
            }
            _documentGroup = FindTabGroup(DockManager.Content);
            if (_documentGroup == null)
            {
                _documentGroup = new TabGroupPane();
                var split = new SplitPane();
                split.Panes.Add(_documentGroup);
                DockManager.Content = new DocumentContentHost { Content = split };
            }
            _documentGroup.SelectionChanged += OnGroupSelectionChanged;
            return _documentGroup;
        }

        private TabGroupPane GetDockedGroup(InitialPaneLocation location)
        {
            TabGroupPane group;
            if (!_dockedGroups.TryGetValue(location, out group))
            {
                group = new TabGroupPane();
                group.SelectionChanged += OnGroupSelectionChanged;
                var split = new SplitPane();
                XamDockManager.SetInitialLocation(split, location);
                split.Panes.Add(group);
                DockManager.Panes.Add(split);
                _dockedGroups.Add(location, group);
            }
            return group;
        }

        private static TabGroupPane FindTabGroup(object item)
        {
            var group = item as TabGroupPane;
            if (group != null)
            {
                return group;
            }
            var host = item as DocumentContentHost;
            if (host != null)
            {
                return FindTabGroup(host.Content);
            }
            var split = item as SplitPane;
            if (split != null)
            {
                foreach (var pane in split.Panes)
                {
                    group = FindTabGroup(pane);
                    if (group != null)
                    {
                        return group;
                    }
                }
            }
            return null;
        }

        private static InitialPaneLocation ToLocation(ViewStyle viewStyle, DockingState dockingState)
        {
            switch (dockingState)
            {
                case DockingState.DockTop:
                case DockingState.DockTopAutoHide:
                    return InitialPaneLocation.DockedTop;
                case DockingState.DockLeft:
                case DockingState.DockLeftAutoHide:
                    return InitialPaneLocation.DockedLeft;
                case DockingState.DockRight:
                case DockingState.DockRightAutoHide:
                    return InitialPaneLocation.DockedRight;
                case DockingState.Float:
                    return InitialPaneLocation.DockableFloating;
                case DockingState.DockBottom:
                case DockingState.DockBottomAutoHide:
                    return InitialPaneLocation.DockedBottom;
                default:
                    return viewStyle == ViewStyle.Floating ? InitialPaneLocation.DockableFloating : InitialPaneLocation.DockedBottom;
            }
        }

        private static void SelectPane(ContentPane pane)
        {
            var group = ItemsControl.ItemsControlFromItemContainer(pane) as TabGroupPane ?? pane.Parent as TabGroupPane;
            if (group != null)
            {
                group.SelectedItem = pane;
            }
        }

        private void Activate(IViewContent viewContent)
        {
            if (_activeViewContent == viewContent)
            {
                return;
            }
            var previous = _activeViewContent;
            _activeViewContent = viewContent;
            if (previous != null)
            {
                previous.OnDeselected();
            }
            if (viewContent != null)
            {
                viewContent.OnSelected();
            }
        }

        private void OnGroupSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events of controls inside the panes bubble up to here as well.
            if (e.OriginalSource != sender)
            {
                return;
            }
            var pane = ((TabGroupPane)sender).SelectedItem as ContentPane;
            var view = pane == null ? null : _panes.FirstOrDefault(p => p.Value == pane).Key;
            Activate(view);
        }

        private void OnPaneClosed(object sender, PaneClosedEventArgs e)
        {
            var view = _panes.FirstOrDefault(p => p.Value == sender).Key;
            if (view != null)
            {
                view.Close(false);
            }
        }

        private void OnViewTitleChanged(object sender, System.EventArgs e)
        {
            var view = sender as IViewContent;
            ContentPane pane;
            if (view != null && _panes.TryGetValue(view, out pane))
            {
                pane.Header = view.Title;
            }
        }
    }
}
