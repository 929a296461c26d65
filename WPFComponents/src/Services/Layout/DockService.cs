/*
 * Hosts IViewContent instances in Infragistics dock panes. It wraps each view in a new ContentPane
 * and appends that pane to a split pane or a tab group. It finds a tab's pane by reference-equal
 * Content to close or select it. It can also tie a pane's Closed event to closing the view it
 * holds.
 */
using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;
using System.Linq;
using WPFComponents.Core;

namespace WPFComponents.Services.Layout
{
    public static class DockService
    {
        public static ContentPane Dock(SplitPane splitPane, IViewContent viewContent)
        {
            // SaveInLayout is false, so XamDockManager layout saving leaves these runtime-created
            // panes out.
            ContentPane contentPane = new ContentPane { Content = viewContent, SaveInLayout = false };
            splitPane.Panes.Add(contentPane);
            return contentPane;
        }

        public static ContentPane Dock(TabGroupPane tabGroupPane, IViewContent viewContent)
        {
            ContentPane contentPane = new ContentPane { Content = viewContent, SaveInLayout = false };
            // Inserting at Items.Count places the new pane after every existing tab.
            tabGroupPane.Items.Insert(tabGroupPane.Items.Count, contentPane);
            return contentPane;
        }

        public static void Close(TabGroupPane tabGroupPane, object obj)
        {
            // Every item must be a ContentPane or Cast throws. The match compares Content by
            // reference, and only the first matching pane is removed. No match leaves the group
            // unchanged.
            ContentPane contentPaneToClose = tabGroupPane.Items.Cast<ContentPane>().FirstOrDefault(pane => pane.Content == obj);

            if (contentPaneToClose != null) tabGroupPane.Items.Remove(contentPaneToClose);
        }

        public static void Select(TabGroupPane tabGroupPane, object obj)
        {
            foreach (ContentPane pane in tabGroupPane.Items)
            {
                if (pane.Content == obj)
                {
                    pane.Visibility = System.Windows.Visibility.Visible;
                    tabGroupPane.SelectedItem = pane;
                    break;
                }
            }
        }

        public static void CloseViewContentOnPaneClose(ContentPane contentPane)
        {
            contentPane.Closed += new System.EventHandler<PaneClosedEventArgs>(ContentPaneClosed);
        }

        private static void ContentPaneClosed(object sender, PaneClosedEventArgs e)
        {
            var contentPane = sender as ContentPane;
            if (contentPane == null) return;

            var view = contentPane.Content;
            if (view is IViewContent)
                (view as IViewContent).Close(true);

            // The handler removes itself after closing the view, so one subscription runs at most
            // once.
            contentPane.Closed -= new System.EventHandler<PaneClosedEventArgs>(ContentPaneClosed);
        }
    }
}
