/*
 * Code-behind for the main work area view: it exposes the dock manager, panes and status bar
 * declared in the XAML, and lets the tree view column collapse and reopen through the
 * TreeViewIsMinimized dependency property, whose change callback swaps the column's width and
 * minimum.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using WPFComponents.Core;
using WPFComponents.Controls;
using WPFComponents.Services;
using WPFComponents.Utils;
using Logic.Services.Project;
using Services.Trace;
using Services.UILocalization;
using Common.Resources;
using System.Windows.Shell;

namespace WPFComponents.Workspace
{
    /// <summary>
    /// Interaction logic for DefaultWorkItemView.xaml
    /// </summary>
    public partial class DefaultWorkItemView : UserControl
    {
        public XamDockManager DockManager
        {
            get
            {
                return mainDock;
            }
        }

        public ContentPane TraceViewPane
        {
            get { return traceViewPane; }
        }

        public ContentPane WelcomeScreenPane
        {
            get { return welcomeScreenPane; }
        }

        public TabGroupPane DocumentPane
        {
            get { return documentPane; }
        }

        public StatusBarView StatusBarView
        {
            get { return statusBarView; }
        }
        
        public DefaultWorkItemView()
        {
            InitializeComponent();
          
            treeViewColumn.MinWidth = MinTreeViewWidth;
        }

        /// <summary>
        /// Defaults to false, so the column starts expanded with its 80-pixel minimum.
        /// </summary>
        public static readonly DependencyProperty TreeViewIsMinimizedProperty =
            DependencyProperty.Register("TreeViewIsMinimized", typeof(bool), typeof(DefaultWorkItemView), 
            new UIPropertyMetadata(false, new PropertyChangedCallback(TreeViewIsMinimizedChanged)));

        const double MinTreeViewWidth = 80;
        /// <summary>
        /// Pixel width the tree view column had when last minimized, read back only when it is
        /// expanded again.
        /// </summary>
        double _treeViewWidth;

        

        public bool TreeViewIsMinimized
        {
            get { return (bool)GetValue(TreeViewIsMinimizedProperty); }
            set { SetValue(TreeViewIsMinimizedProperty, value); }
        }

        private static void TreeViewIsMinimizedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var host = (DefaultWorkItemView)d;
            if ((bool)e.NewValue)
            {
                // Minimizing saves the current width, switches the column to Auto so it sizes to
                // its content, and drops the minimum so it can shrink below 80 pixels; for
                // example, a 250-pixel column is remembered as 250.
                host._treeViewWidth = host.treeViewColumn.ActualWidth;
                host.treeViewColumn.Width = new GridLength(host._treeViewWidth, GridUnitType.Auto);
                host.treeViewColumn.MinWidth = 0;
            }
            else
            {
                // Expanding restores the saved pixel width, for example back to 250, and brings
                // back the 80-pixel floor.
                host.treeViewColumn.Width = new GridLength(host._treeViewWidth);
                host.treeViewColumn.MinWidth = MinTreeViewWidth;
            }
        }
    }
}
