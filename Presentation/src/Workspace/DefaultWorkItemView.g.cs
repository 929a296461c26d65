#pragma warning disable 1591

namespace Presentation.Workspace {
    using Presentation;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// DefaultWorkItemView
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class DefaultWorkItemView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #pragma warning disable 649
        private const double MinTreeViewWidth = 80.0;
        
        #pragma warning restore 649
        private double _treeViewWidth;
        public static readonly System.Windows.DependencyProperty TreeViewIsMinimizedProperty = System.Windows.DependencyProperty.Register("TreeViewIsMinimized", typeof(bool), typeof(DefaultWorkItemView), new System.Windows.UIPropertyMetadata(false, TreeViewIsMinimizedChanged));
        
        #pragma warning disable 649
        internal Presentation.Workspace.DefaultWorkItemView view;
        
        #pragma warning restore 649
        
        #pragma warning disable 649
        internal System.Windows.Controls.ColumnDefinition treeViewColumn;
        
        #pragma warning restore 649
        
        #pragma warning disable 649
        internal Presentation.Views.MainTreeView treeView;
        
        #pragma warning restore 649
        
        #pragma warning disable 649
        internal Infragistics.Windows.DockManager.XamDockManager mainDock;
        
        #pragma warning restore 649
        
        #pragma warning disable 649
        internal Infragistics.Windows.DockManager.SplitPane traceViewSplitPane;
        
        #pragma warning restore 649
        
        #pragma warning disable 649
        internal Infragistics.Windows.DockManager.ContentPane traceViewPane;
        
        #pragma warning restore 649
        
        #pragma warning disable 649
        internal Infragistics.Windows.DockManager.SplitPane documentSplitPane;
        
        #pragma warning restore 649
        
        #pragma warning disable 649
        internal Infragistics.Windows.DockManager.TabGroupPane documentPane;
        
        #pragma warning restore 649
        
        #pragma warning disable 649
        internal Infragistics.Windows.DockManager.ContentPane welcomeScreenPane;
        
        #pragma warning restore 649
        
        #pragma warning disable 649
        internal WPFComponents.Controls.StatusBarView statusBarView;
        
        #pragma warning restore 649
        
        private bool _contentLoaded;
        
        public Infragistics.Windows.DockManager.XamDockManager DockManager {
            get {
                return this.mainDock;
            }
        }
        
        public Infragistics.Windows.DockManager.ContentPane TraceViewPane {
            get {
                return this.traceViewPane;
            }
        }
        
        public Infragistics.Windows.DockManager.ContentPane WelcomeScreenPane {
            get {
                return this.welcomeScreenPane;
            }
        }
        
        public Infragistics.Windows.DockManager.TabGroupPane DocumentPane {
            get {
                return this.documentPane;
            }
        }
        
        public WPFComponents.Controls.StatusBarView StatusBarView {
            get {
                return this.statusBarView;
            }
        }
        
        public DefaultWorkItemView() {
            this.InitializeComponent();
            this.treeViewColumn.MinWidth = MinTreeViewWidth;
        }
        
        public bool TreeViewIsMinimized {
            get {
                return ((bool)(this.GetValue(TreeViewIsMinimizedProperty)));
            }
            set {
                this.SetValue(TreeViewIsMinimizedProperty, value);
            }
        }
        
        private static void TreeViewIsMinimizedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DefaultWorkItemView view = ((DefaultWorkItemView)(d));
            if (((bool)(e.NewValue))) {
                view._treeViewWidth = view.treeViewColumn.ActualWidth;
                view.treeViewColumn.Width = new System.Windows.GridLength(view._treeViewWidth, System.Windows.GridUnitType.Auto);
                view.treeViewColumn.MinWidth = 0;
            }
            else {
                view.treeViewColumn.Width = new System.Windows.GridLength(view._treeViewWidth);
                view.treeViewColumn.MinWidth = MinTreeViewWidth;
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Presentation;component/workspace/defaultworkitemview.xaml", System.UriKind.Relative);
            #line 1 "..\..\..\Workspace\DefaultWorkItemView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.view = ((Presentation.Workspace.DefaultWorkItemView)(target));
            return;
            case 2:
            this.treeViewColumn = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 3:
            this.treeView = ((Presentation.Views.MainTreeView)(target));
            return;
            case 4:
            this.mainDock = ((Infragistics.Windows.DockManager.XamDockManager)(target));
            return;
            case 5:
            this.traceViewSplitPane = ((Infragistics.Windows.DockManager.SplitPane)(target));
            return;
            case 6:
            this.traceViewPane = ((Infragistics.Windows.DockManager.ContentPane)(target));
            return;
            case 7:
            this.documentSplitPane = ((Infragistics.Windows.DockManager.SplitPane)(target));
            return;
            case 8:
            this.documentPane = ((Infragistics.Windows.DockManager.TabGroupPane)(target));
            return;
            case 9:
            this.welcomeScreenPane = ((Infragistics.Windows.DockManager.ContentPane)(target));
            return;
            case 10:
            this.statusBarView = ((WPFComponents.Controls.StatusBarView)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
