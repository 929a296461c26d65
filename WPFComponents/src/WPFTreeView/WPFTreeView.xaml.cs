/*
 * Backs a tree view control that keeps a flat list of its nodes and lets the user step forward and
 * backward between nodes whose IsMarked flag is set. The list is wrapped in a collection view, and
 * that view's current position is the cursor for these searches. The move-next and move-previous
 * commands search from that position. Their can-execute checks run the same search, so each
 * command is enabled only when a marked node lies in its direction. Moving selects the found node,
 * makes it visible and focuses the tree, while clicks on buttons inside the tree pass the button's
 * Tag to a command supplied from outside.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.WPFTreeView
{
    /// <summary>
    /// Interaction logic for WPFTreeView.xaml
    /// </summary>
    public partial class WPFTreeView
    {
        private ICommand _moveNextCommand;
        private ICommand _movePrevCommand;

        [SuppressMessage( "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields" )]
        private ObservableCollection<ITreeviewNode> _folders = new ObservableCollection<ITreeviewNode>();

        /// <summary>
        /// Default view over _folders; its current position is the shared cursor that the next and
        /// previous searches start from and that MoveTo updates.
        /// </summary>
        private ListCollectionView _collectionView;

        public WPFTreeView()
        {
            MoveNextCommand = new ActionCommand(MoveNextCommandExecute, MoveNextCommandCanExecute);
            MovePrevCommand = new ActionCommand(MovePrevCommandExecute, MovePrevCommandCanExecute);
            _folders = new ObservableCollection<ITreeviewNode>();
            // The view is fetched after _folders is assigned, so it tracks the same collection
            // instance that the searches index into.
            _collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(_folders);
            InitializeComponent();
        }

        public TreeView TreeViewControl
        {
            get { return treeView; }
        }

        #region MoveNextCommand
        public ICommand MoveNextCommand
        {
            get { return _moveNextCommand; }

            private set
            {
                _moveNextCommand = value;
            }
        }

        #endregion

        #region MoveNextCommandCanExecute
        private bool MoveNextCommandCanExecute()
        {
            ITreeviewNode node = GetNextMarkedNode();
            return node != null;
        }
        #endregion

        #region MoveNextCommandExecute
        private void MoveNextCommandExecute()
        {
            MoveTo(GetNextMarkedNode());
        }
        #endregion

        #region MovePrevCommand
        public ICommand MovePrevCommand
        {
            get { return _movePrevCommand; }
            private set
            {
                _movePrevCommand = value;
            }
        }

        #endregion

        #region MovePrevCommandCanExecute
        private bool MovePrevCommandCanExecute()
        {
            ITreeviewNode node = GetPrevMarkedNode();
            return node != null;
        }
        #endregion

        #region MovePrevCommandExecute
        private void MovePrevCommandExecute()
        {
            MoveTo(GetPrevMarkedNode());
        }

        #endregion

        #region OpenTreeViewItemCommand
        /// <summary>
        /// Set by the host; while it is null, clicks in the tree do nothing.
        /// </summary>
        public ICommand OpenTreeViewItemCommand { get; set; }
        #endregion

        #region TreeView Click
        private void treeView_Click(object sender, RoutedEventArgs e)
        {
            // Only clicks whose original source is a Button are handled; clicks on any other
            // element return early.
            var radioButton = e.OriginalSource as Button;

            if (radioButton == null)
                return;

            if (OpenTreeViewItemCommand != null)
                OpenTreeViewItemCommand.Execute(radioButton.Tag);
        }
        #endregion

        private ITreeviewNode GetFirstMarkedNode()
        {
            return _folders.FirstOrDefault(node => node.IsMarked);
        }

        private ITreeviewNode GetNextMarkedNode()
        {
            // CurrentPosition is -1 when nothing is current, so Math.Max makes the scan start at
            // 0; with the current item at 2 in a list of 5, only indices 3 and 4 are scanned.
            int startIndex = Math.Max(0, _collectionView.CurrentPosition + 1);
            for (int i = startIndex; i < _folders.Count; i++)
            {
                if (_folders[i].IsMarked)
                    return _folders[i];
            }
            return null;
        }

        private ITreeviewNode GetPrevMarkedNode()
        {
            // Math.Min keeps the start inside the list if the position is past its end; with no
            // current item the start is -2, the loop does not run, and the result is null.
            int startIndex = Math.Min(_folders.Count - 1, _collectionView.CurrentPosition - 1);
            for (int i = startIndex; i >= 0; i--)
            {
                if (_folders[i].IsMarked)
                    return _folders[i];
            }
            return null;
        }

        /// <summary>
        /// Adds each node before its children, recursively, so every node comes before all of its
        /// descendants in the flat list.
        /// </summary>
        private void FillFolders(ITreeviewNode node)
        {
            _folders.Add(node);
            foreach (ITreeviewNode n in node.Nodes)
            {
                FillFolders(n);
            }
        }

        private void MoveTo(ITreeviewNode node)
        {
            MoveTo(node, true);
        }

        private void MoveTo(ITreeviewNode node, bool withFocus)
        {
            // If the node is null or not in the list, the view ends with no current item and
            // nothing below runs.
            _collectionView.MoveCurrentTo(node);
            if (_collectionView.CurrentItem != null)
            {
                node.IsSelected = true;
                node.InsureVisible();
                if (withFocus)
                    treeView.Focus();
                else
                {
                    // Uses the tree's own Items view position, not _collectionView, to find the
                    // container to scroll into view.
                    FrameworkElement curElement = treeView.ItemContainerGenerator.ContainerFromIndex(treeView.Items.CurrentPosition) as FrameworkElement;
                    if (curElement != null)
                        curElement.BringIntoView();
                }
            }
        }

    }
}
